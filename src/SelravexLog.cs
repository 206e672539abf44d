/*
 * Buffers log lines in memory and appends them to a text file about once per second. Init sets the
 * folder, file name, level filter and prefix options, then creates a persistent hidden GameObject
 * carrying this component and subscribes to Unity's log event so engine messages can be mirrored.
 * The static Log, Warning, Error, Assert and Exception calls format a line and append it to a
 * shared buffer under SyncRoot. A coroutine on the instance calls Save, which swaps the buffer out
 * and writes it to the file. Init must run first, or WriteLog warns and drops the message.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using UnityEngine;

public class SelravexLog : MonoBehaviour
{
	public enum LogLevel : byte
	{
		Log = 0,
		Warning = 1,
		Error = 2,
		Exception = 3,
		Assert = 4
	}

	/// <summary>
	/// Refreshed each frame by Update and read for both the dated file name and the line prefix, so
	/// lines written in one frame share a timestamp.
	/// </summary>
	private static DateTime _time;

	private static SelravexLog m_instance;

	private static bool m_outputToUnityDebug;

	private bool _logBufferBusy;

	private static UnityEngine.Application.LogCallback s_LogCallbackHandler;

	private static string _localLogPath = string.Empty;

	private static StringBuilder _logBuffer = new StringBuilder();

	private static string _logName = "log";

	private static bool m_enableLog = false;

	private static bool _useTextPrefix = true;

	private static bool _GenTimePrefix = true;

	private static LogLevel _OutputFilter = LogLevel.Log;

	private static readonly object SyncRoot = new object();

	/// <summary>
	/// Mirrors Unity messages only when both flags are set, mapping each LogType to the wrapper of
	/// the same level and passing Unity's stack trace along.
	/// </summary>
	private static void HandleProgressCallback(string logString, string output_0, LogType type)
	{
		if (!m_outputToUnityDebug || !m_enableLog)
		{
			return;
		}
		switch (type)
		{
		case LogType.Assert:
			Assert(logString, output_0);
			break;
		case LogType.Error:
			Error(logString, output_0);
			break;
		case LogType.Exception:
			LogException(logString, output_0);
			break;
		case LogType.Log:
			Log(logString, output_0);
			break;
		case LogType.Warning:
			Warning(logString, output_0);
			break;
		}
	}

	private void Update()
	{
		if (_useTextPrefix || _GenTimePrefix)
		{
			_time = DateTime.Now;
		}
	}

	public static void Init(string folderPath, string logName, bool bOutputToUnityDebug, bool gentimeprefix, bool bUseSmartPrefix, LogLevel outputFilter)
	{
		// Flushes pending text to the current file before the path and name options change.
		if ((bool)m_instance)
		{
			m_instance.Save();
		}
		// Strips trailing separators, so "Logs/" becomes "Logs" before Path.Combine.
		_localLogPath = folderPath.TrimEnd('/').TrimEnd('\\');
		_OutputFilter = outputFilter;
		_GenTimePrefix = gentimeprefix;
		_useTextPrefix = bUseSmartPrefix;
		m_outputToUnityDebug = bOutputToUnityDebug;
		if (!string.IsNullOrEmpty(logName))
		{
			_logName = logName;
		}
		// Runs before FullFilename is built because RegisterAll calls Update, which sets _time;
		// otherwise a dated name would use the default DateTime.
		RegisterAll();
		m_enableLog = true;
		if (!string.IsNullOrEmpty(folderPath) && !Directory.Exists(folderPath))
		{
			Directory.CreateDirectory(folderPath);
		}
		FileInfo fileInfo = new FileInfo(FullFilename);
		if (!fileInfo.Exists)
		{
			FileStream fileStream = fileInfo.Create();
			fileStream.Close();
		}
	}

	private static void RegisterAll()
	{
		// The instance and the event subscription are created only when no live instance exists.
		if ((bool)m_instance)
		{
			return;
		}
		GameObject gameObject = new GameObject("_log");
		m_instance = gameObject.AddComponent<SelravexLog>();
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
		m_instance.Update();
		m_instance.StartCoroutine(m_instance.Communicate());
		if (s_LogCallbackHandler == null)
		{
			s_LogCallbackHandler = HandleProgressCallback;
		}
		UnityEngine.Application.logMessageReceived += s_LogCallbackHandler;
	}

	private IEnumerator Communicate()
	{
		// Ends once the GameObject is destroyed.
		while ((bool)base.transform)
		{
			yield return new WaitForSeconds(1f);
			Save();
		}
	}

	private void OnEnable()
	{
		// Stops any running loop first, so only one flush loop is left after re-enabling.
		StopAllCoroutines();
		StartCoroutine(Communicate());
	}

	private void OnDestroy()
	{
		Stop();
	}

	public static void Stop()
	{
		m_instance.Save();
		m_enableLog = false;
	}

	private static string FullFilename
	{
		get
		{
			if (string.IsNullOrEmpty(_localLogPath))
			{
				return Path.Combine(UnityEngine.Application.persistentDataPath, Filename);
			}
			return Path.Combine(_localLogPath, Filename);
		}
	}

	private static string Filename
	{
		get
		{
			if (!_GenTimePrefix)
			{
				return string.Format("{0}.nekkilog", _logName);
			}
			// Produces "name YYYY.MM.DD.nekkilog", so a new day's _time starts a new file.
			return string.Format("{3} {0}.{1}.{2}.nekkilog", _time.Year.ToString("0000"), _time.Month.ToString("00"), _time.Day.ToString("00"), _logName);
		}
	}

	private static string FormatString(LogLevel LogType, object message, string stackTrace = null)
	{
		object obj = (string.IsNullOrEmpty(stackTrace) ? message : string.Format("{0} at: {1}", message, stackTrace));
		if (!_useTextPrefix)
		{
			return string.Format("{0}\n", obj);
		}
		// Produces, for example, "[Warning] [09:05:03] text" followed by a newline.
		return string.Format("[{3}] [{0}:{1}:{2}] {4}\n", _time.Hour.ToString("00"), _time.Minute.ToString("00"), _time.Second.ToString("00"), LogType, obj);
	}

	public static void Log(object message, string stackTrace = null)
	{
		WriteLog(LogLevel.Log, message, stackTrace);
	}

	public static void Warning(object message, string stackTrace = null)
	{
		WriteLog(LogLevel.Warning, message, stackTrace);
	}

	public static void Error(object message, string stackTrace = null)
	{
		WriteLog(LogLevel.Error, message, stackTrace);
	}

	public static void Assert(object message, string stackTrace = null)
	{
		WriteLog(LogLevel.Assert, message, stackTrace);
	}

	public static void Exception(Exception ex)
	{
		WriteLog(LogLevel.Exception, ex.Message, ex.StackTrace);
	}

	private static void LogException(object message, string stackTrace)
	{
		WriteLog(LogLevel.Exception, message, stackTrace);
	}

	private static void WriteLog(LogLevel LogType, object message, string stackTrace = null)
	{
		if (!m_enableLog)
		{
			Logger.LogWarning("you must init log system first!");
			return;
		}
		// Compares enum order: with filter Warning (1), Log (0) is dropped while Error (2) is
		// kept.
		if (LogType < _OutputFilter)
		{
			return;
		}
		// Recreates the instance if it was destroyed after Init.
		RegisterAll();
		lock (SyncRoot)
		{
			_logBuffer.Append(FormatString(LogType, message, stackTrace));
		}
	}

	private void Save()
	{
		// Prevents a second Save from running while one is already in progress.
		if (_logBufferBusy)
		{
			return;
		}
		_logBufferBusy = true;
		string empty;
		// Swaps in a fresh builder under the lock so writers keep appending while the file I/O
		// happens outside it.
		lock (SyncRoot)
		{
			empty = _logBuffer.ToString();
			_logBuffer = new StringBuilder();
		}
		try
		{
			FileInfo fileInfo = new FileInfo(FullFilename);
			if (!fileInfo.Exists)
			{
				FileStream fileStream = fileInfo.Create();
				fileStream.Close();
			}
			using (StreamWriter streamWriter = fileInfo.AppendText())
			{
				streamWriter.Write(empty);
				streamWriter.Close();
			}
		}
		catch (Exception ex)
		{
			// On failure the swapped-out text is not restored to the buffer.
			print(ex.Message);
		}
		_logBufferBusy = false;
	}
}
