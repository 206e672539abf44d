/*
 * Filters and formats log lines for a named division. Each message method compares the current
 * minimum level with a fixed LogLevel, fills a format string with the division and message, and
 * passes the text to Logger.Log, LogWarning or LogError. The constructor seeds the format strings
 * and the minimum level into private fields. The properties and the many Set, Assign, Get, Read
 * and Peek aliases all read or write those same fields, so a change through any of them affects
 * every later message. Every message method swallows exceptions, so logging never throws to its
 * caller.
 */
using System;

public class AppLogger : Logger2
{
	public AppLogger()
	{
		// In the default formats, {0} takes the division and {1} the message. The verbose format
		// starts out identical to the info format, so verbose and info lines look alike until one
		// of them is changed.
		this.InfoFormat = "I [{0}]: {1}";
		this.VerboseFormat = "I [{0}]: {1}";
		this.WarnFormat = "W [{0}]: {1}";
		this.ErrorFormat = "Err [{0}]: {1}";
		this.ExceptionFormat = "Ex [{0}]: {1} - Message: {2}  StackTrace: {3}";
		// Debug builds start with the threshold at Warning and other builds at Error. Each message
		// method compares this value with its own LogLevel using the enum's ordering.
		this.MinimumLevel = ((UnityEngine.Debug.isDebugBuild) ? LogLevel.Warning : LogLevel.Error);
	}

	/// <summary>
	/// Writes through the warn format and LogWarning, but only when the minimum level compares at
	/// or below LogLevel.None.
	/// </summary>
	public void TraceMessage(string division, string message)
	{
		if (this.GetMinimumLevel() <= LogLevel.None)
		{
			try
			{
				// The empty catch discards whatever string.Format or the logger throws. Examples
				// are a FormatException when the format has more placeholders than the two
				// arguments, or an ArgumentNullException when the format is null.
				Logger.LogWarning(string.Format(this.ReadWarnFormat(), division, message));
			}
			catch
			{
			}
		}
	}

	public void DebugWarnMessage(string division, string message)
	{
		if (this.GetMinimumLevel() <= LogLevel.Error)
		{
			try
			{
				Logger.LogWarning(string.Format(this.ReadWarnFormat(), division, message));
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// Uses the same Warning threshold and warn format as WarnMessage, so its output matches
	/// WarnMessage's.
	/// </summary>
	public void DebugMessage(string division, string message)
	{
		if (this.GetMinimumLevel() <= LogLevel.Warning)
		{
			try
			{
				Logger.LogWarning(string.Format(this.ReadWarnFormat(), division, message));
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// Gated at LogLevel.Exception, the same level as ExceptionLogMessage, though the text goes out
	/// as a warning.
	/// </summary>
	public void TraceMessageWarn(string division, string message)
	{
		if (this.MinimumLevel <= LogLevel.Exception)
		{
			try
			{
				Logger.LogWarning(string.Format(this.GetWarnFormat(), division, message));
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// VerboseMessage and VerboseLevelMessage both gate on LogLevel.All. They differ only in which
	/// alias reads the level and the format.
	/// </summary>
	public void VerboseMessage(string division, string message)
	{
		if (this.ReadThreshold() <= LogLevel.All)
		{
			try
			{
				Logger.Log(string.Format(this.GetVerboseFormat(), division, message));
			}
			catch
			{
			}
		}
	}

	public void VerboseLevelMessage(string division, string message)
	{
		if (this.MinimumLevel <= LogLevel.All)
		{
			try
			{
				Logger.Log(string.Format(this.ReadVerboseFormat(), division, message));
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// Uses the verbose format but the Information threshold.
	/// </summary>
	public void VerboseInfoMessage(string division, string message)
	{
		if (this.MinimumLevel <= LogLevel.Information)
		{
			try
			{
				Logger.Log(string.Format(this.VerboseFormat, division, message));
			}
			catch
			{
			}
		}
	}

	public void WarnMessage(string division, string message)
	{
		if (this.MinimumLevel <= LogLevel.Warning)
		{
			try
			{
				Logger.LogWarning(string.Format(this.WarnFormat, division, message));
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// InfoOnlyMessage, ZeroLevelInfoMessage and CriticalInfoMessage all use the info format gated
	/// at LogLevel.All.
	/// </summary>
	public void InfoOnlyMessage(string division, string message)
	{
		if (this.MinimumLevel <= LogLevel.All)
		{
			try
			{
				Logger.Log(string.Format(this.InfoFormat, division, message));
			}
			catch
			{
			}
		}
	}

	public void InfoLevelMessage(string division, string message)
	{
		if (this.GetMinimumLevel() <= LogLevel.Information)
		{
			try
			{
				Logger.Log(string.Format(this.InfoFormat, division, message));
			}
			catch
			{
			}
		}
	}

	public void InfoThresholdMessage(string division, string message)
	{
		if (this.MinimumLevel <= LogLevel.Information)
		{
			try
			{
				Logger.Log(string.Format(this.InfoFormat, division, message));
			}
			catch
			{
			}
		}
	}

	public void ZeroLevelInfoMessage(string division, string message)
	{
		if (this.GetMinimumLevel() <= LogLevel.All)
		{
			try
			{
				Logger.Log(string.Format(this.InfoFormat, division, message));
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// With the default format, ExceptionLogMessage("IO", "read failed", null) produces "Ex [IO]:
	/// read failed - Message: null  StackTrace: null".
	/// </summary>
	public void ExceptionLogMessage(string division, string message, Exception exception)
	{
		if (this.MinimumLevel <= LogLevel.Exception)
		{
			try
			{
				// The four arguments fill placeholders {0} through {3}. A null exception yields
				// the text null for both its message and its stack trace instead of being
				// dereferenced.
				Logger.LogError(string.Format(this.ExceptionFormat, new object[] { division, message, (exception == null) ? "null" : exception.Message, (exception == null) ? "null" : exception.StackTrace }));
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// With the default format, ErrorMessage("Net", "timeout") sends "Err [Net]: timeout" to
	/// LogError.
	/// </summary>
	public void ErrorMessage(string division, string message)
	{
		if (this.MinimumLevel <= LogLevel.Error)
		{
			try
			{
				Logger.LogError(string.Format(this.ErrorFormat, division, message));
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// These four setters and the ErrorFormat property all store into the same field without
	/// checking the value. A null or malformed format only shows up at formatting time, where the
	/// exception is swallowed and the line is dropped.
	/// </summary>
	public void AssignErrorFormat(string value)
	{
		this.errorFormat = value;
	}

	public void SetErrorFormat(string value)
	{
		this.errorFormat = value;
	}

	public void ReplaceErrorFormat(string value)
	{
		this.errorFormat = value;
	}

	public void WriteErrorFormat(string value)
	{
		this.errorFormat = value;
	}

	public string ErrorFormat
	{
		get
		{
			return this.errorFormat;
		}
		set
		{
			this.errorFormat = value;
		}
	}

	public void InfoMessage(string division, string message)
	{
		if (this.MinimumLevel <= LogLevel.Information)
		{
			try
			{
				Logger.Log(string.Format(this.GetInfoFormat(), division, message));
			}
			catch
			{
			}
		}
	}

	public void CriticalInfoMessage(string division, string message)
	{
		if (this.MinimumLevel <= LogLevel.All)
		{
			try
			{
				Logger.Log(string.Format(this.GetInfoFormat(), division, message));
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// All four write the field behind VerboseFormat, which both verbose message paths read.
	/// </summary>
	public void StoreVerboseFormat(string value)
	{
		this.verboseFormat = value;
	}

	public void SetVerboseFormat(string value)
	{
		this.verboseFormat = value;
	}

	public void AssignVerboseFormat(string value)
	{
		this.verboseFormat = value;
	}

	public void ApplyVerboseFormat(string value)
	{
		this.verboseFormat = value;
	}

	public string VerboseFormat
	{
		get
		{
			return this.verboseFormat;
		}
		set
		{
			this.verboseFormat = value;
		}
	}

	/// <summary>
	/// These write the field read by InfoFormat, GetInfoFormat and ReadInfoFormat.
	/// </summary>
	public void SetInfoFormat(string value)
	{
		this.infoFormat = value;
	}

	public void AssignInfoFormat(string value)
	{
		this.infoFormat = value;
	}

	public void ApplyInfoFormat(string value)
	{
		this.infoFormat = value;
	}

	public string ExceptionFormat
	{
		get
		{
			return this.exceptionFormat;
		}
		set
		{
			this.exceptionFormat = value;
		}
	}

	/// <summary>
	/// Both write the field used by every warn path, including TraceMessage and DebugMessage.
	/// </summary>
	public void AssignWarnFormat(string value)
	{
		this.warnFormat = value;
	}

	public void SetWarnFormat(string value)
	{
		this.warnFormat = value;
	}

	public string WarnFormat
	{
		get
		{
			return this.warnFormat;
		}
		set
		{
			this.warnFormat = value;
		}
	}

	public string InfoFormat
	{
		get
		{
			return this.infoFormat;
		}
		set
		{
			this.infoFormat = value;
		}
	}

	/// <summary>
	/// A replacement exception format may use at most four placeholders, because
	/// ExceptionLogMessage supplies exactly four arguments.
	/// </summary>
	public void SetExceptionFormat(string value)
	{
		this.exceptionFormat = value;
	}

	public void AssignExceptionFormat(string value)
	{
		this.exceptionFormat = value;
	}

	/// <summary>
	/// The Get, Read and Peek accessors return the fields directly, the same values the matching
	/// property getters return.
	/// </summary>
	public string GetInfoFormat()
	{
		return this.infoFormat;
	}

	public string GetWarnFormat()
	{
		return this.warnFormat;
	}

	public string ReadVerboseFormat()
	{
		return this.verboseFormat;
	}

	public string GetVerboseFormat()
	{
		return this.verboseFormat;
	}

	public string ReadWarnFormat()
	{
		return this.warnFormat;
	}

	public string GetErrorFormat()
	{
		return this.errorFormat;
	}

	public string ReadInfoFormat()
	{
		return this.infoFormat;
	}

	public string PeekErrorFormat()
	{
		return this.errorFormat;
	}

	public string PeekExceptionFormat()
	{
		return this.exceptionFormat;
	}

	public string GetExceptionFormat()
	{
		return this.exceptionFormat;
	}

	public string ReadExceptionFormat()
	{
		return this.exceptionFormat;
	}

	public string ReadErrorFormat()
	{
		return this.errorFormat;
	}

	/// <summary>
	/// GetMinimumLevel, ReadThreshold and ReadMinimumLevel return the same threshold as the
	/// MinimumLevel property.
	/// </summary>
	public LogLevel GetMinimumLevel()
	{
		return this.minimumLevel;
	}

	public LogLevel ReadThreshold()
	{
		return this.minimumLevel;
	}

	public LogLevel ReadMinimumLevel()
	{
		return this.minimumLevel;
	}

	public LogLevel MinimumLevel
	{
		get
		{
			return this.minimumLevel;
		}
		set
		{
			this.minimumLevel = value;
		}
	}

	/// <summary>
	/// DebuggerBrowsable(Never) hides the backing fields from the debugger's variable view, so
	/// inspect them through the properties.
	/// </summary>
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private LogLevel minimumLevel;

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private string infoFormat;

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private string verboseFormat;

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private string warnFormat;

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private string errorFormat;

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private string exceptionFormat;
}
