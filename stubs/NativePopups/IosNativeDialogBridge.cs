// Stand-in for the native popups plugin's iOS side (an Objective-C plugin, not this project's C#): showing a dialog is
// recorded in NativeCalls as "ShowDialog" (title, message, button titles joined by '|') and printed. The user's answer
// comes back as UnitySendMessage("IOSPopUp", "onPopUpCallBack", title), that is GameObject.SendMessage.
using UnityEngine;

public static class IosNativeDialogBridge
{
	public static void ShowDialog(string title, string message, string buttons)
	{
		NativeCalls.Record(nameof(IosNativeDialogBridge), "ShowDialog", new object[] { title, message, buttons });
	}
}
