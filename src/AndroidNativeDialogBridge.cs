using UnityEngine;

public class 
AndroidNativeDialogBridge
{
	/// <summary>
	/// Java class name that every wrapper below targets through CallNative.
	/// </summary>
	private const string NativeManagerClass = "com.stansassets.mnp.NativePopupsManager";

	public static void 
	ShowPreloader(string title, string message, LogSeverity severity)
	{
		// The severity enum is cast to int, so the native method receives its numeric value rather
		// than a managed enum.
		CallNative("ShowPreloader", new object[] { title, message, (int)severity });
	}
	
	public static void 
	ShowMessage(string title, string message, string okButtonText, LogSeverity severity)
	{
		CallNative("ShowMessage", new object[] { title, message, okButtonText, (int)severity });
	}
	
	public static void 
	HidePreloader()
	{
		// An explicit empty array makes the native method get zero arguments.
		CallNative("HidePreloader", new object[] {});
	}
	
	public static void 
	ShowDialog(string title, string message, string buttons, LogSeverity theme)
	{
		CallNative("ShowDialog", new object[] { title, message, buttons, (int)theme });
	}
	
	public static void 
	OpenAppRatingPage(string url)
	{
		CallNative("OpenAppRatingPage", new object[] { url });
	}
	
	private static void 
	CallNative(string methodName, params object[] args)
	{
		// Because the wrappers pass a ready array, params forwards it unchanged.
		LogWriter.CallStatic(NativeManagerClass, methodName, args);
	}
}
