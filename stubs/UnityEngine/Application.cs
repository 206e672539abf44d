// Stand-in for UnityEngine.Application and UnityEngine.Debug: settable paths and platform, OpenURL recorded and printed,
// log output printed and raised through logMessageReceived (on the main loop's thread only, guarded against re-entry).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXDashboardPlayer = 4, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static bool dispatching;
		static string dataFolder = Path.Combine(Path.GetTempPath(), "unity-player", "data");

		public static event LogCallback logMessageReceived;

		public static readonly List<string> OpenedUrls = new List<string>();

		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(dataFolder); return dataFolder; }
			set { dataFolder = value; PlayerPrefs.Reload(); }
		}
		public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');
		public static bool isEditor { get; set; }
		public static bool isPlaying { get; set; } = true;
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
		public static int targetFrameRate { get; set; } = -1;
		public static bool QuitRequested { get; private set; }

		public static void OpenURL(string url)
		{
			OpenedUrls.Add(url);
			Console.WriteLine("OpenURL: " + url);
		}

		public static void Quit()
		{
			if (QuitRequested) return;
			QuitRequested = true;
			EngineHost.Broadcast("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}

		internal static void Reset()
		{
			QuitRequested = false;
			isEditor = false;
			isPlaying = true;
			platform = RuntimePlatform.LinuxPlayer;
			OpenedUrls.Clear();
			logMessageReceived = null;
		}

		internal static void Raise(string condition, string stackTrace, LogType type)
		{
			if (dispatching || !EngineHost.IsMainThread) return;
			dispatching = true;
			try { logMessageReceived?.Invoke(condition, stackTrace, type); }
			finally { dispatching = false; }
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild { get; set; } = true;

		public static void Log(object message) => Write(LogType.Log, message);
		public static void Log(object message, Object context) => Write(LogType.Log, message);
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
		public static void LogError(object message) => Write(LogType.Error, message);
		public static void LogError(object message, Object context) => Write(LogType.Error, message);
		public static void LogException(Exception exception) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);
		public static void LogException(Exception exception, Object context) => LogException(exception);
		public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
		public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));

		static void Write(LogType type, object message, string stackTrace = null)
		{
			string text = message?.ToString() ?? "Null";
			Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Application.Raise(text, stackTrace ?? "", type);
		}
	}
}
