global using Loglevels = global::LogLevel;

/// <summary>Levels of the HTTP library's logger, from the most to the least verbose.</summary>
public enum LogLevel
{
	All,
	Information,
	Warning,
	Error,
	Exception,
	None
}

/// <summary>
/// The HTTP library's logger (HttpManager.ActiveLogger; AppLogger is the implementation). The short
/// names are the same calls under the names the callers use.
/// </summary>
public interface Logger2
{
	LogLevel MinimumLevel { get; set; }

	void InfoMessage(string division, string message);

	void WarnMessage(string division, string message);

	void ErrorMessage(string division, string message);

	void VerboseMessage(string division, string message);

	void VerboseInfoMessage(string division, string message);

	void ExceptionLogMessage(string division, string message, System.Exception ex);

	LogLevel Level { get => MinimumLevel; set => MinimumLevel = value; }

	void Verbose(string division, string message) => VerboseMessage(division, message);

	void Information(string division, string message) => InfoMessage(division, message);

	void Warning(string division, string message) => WarnMessage(division, message);

	void Error(string division, string message) => ErrorMessage(division, message);

	void Exception(string division, string message, System.Exception ex) => ExceptionLogMessage(division, message, ex);
}
