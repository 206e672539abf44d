using UnityEngine;

/// <summary>
/// Calls a static method of a Java class of the popups plugin.
/// </summary>
public class LogWriter
{
	public static void CallStatic(string className, string methodName, object[] args)
	{
		new AndroidJavaClass(className).CallStatic(methodName, args);
	}
}
