global using GameLog = global::Logger;
using System;

/// <summary>
/// The game's log front (also named GameLog): forwards to Unity's Debug.
/// </summary>
public static class Logger
{
	public static void Log(object message, UnityEngine.Object context = null)
	{
		UnityEngine.Debug.Log(message, context);
	}

	public static void LogWarning(object message, UnityEngine.Object context = null)
	{
		UnityEngine.Debug.LogWarning(message, context);
	}

	public static void LogError(object message, UnityEngine.Object context = null)
	{
		UnityEngine.Debug.LogError(message, context);
	}

	public static void LogException(Exception exception, UnityEngine.Object context = null)
	{
		UnityEngine.Debug.LogException(exception, context);
	}

	public static void LogErrorFormat(string format, params object[] args)
	{
		UnityEngine.Debug.LogErrorFormat(format, args);
	}

	public static void Warning(object message) => LogWarning(message);

	public static void Error(object message) => LogError(message);

	public static void LogUnitySocialMessage(string message) => Log(message);
}
