/*
 * Schedules and cancels Android local notifications by calling static methods on a Java plugin
 * class through Unity's JNI bridge. ShowNotification forwards to SetNotification with fixed
 * settings: black background, sound, vibration and lights on, and inexact precision. Each call
 * looks up the plugin class name again.
 */
using UnityEngine;

public class AndroidPluginBridge
{
	/// <summary>
	/// These values are sent to the plugin as an int, so renumbering them changes what the plugin
	/// receives.
	/// </summary>
	public enum AlarmPrecision
	{
		Inexact = 0,
		Exact = 1,
		ExactAndAllowWhileIdle = 2,
	}

	/// <summary>
	/// The delay is in seconds, and SetNotification multiplies it by 1000, so 5 becomes 5000.
	/// </summary>
	public static void ShowNotification (int id , string title , string message , long delay )
	{
		SetNotification (id, delay, title, message, Color.black,true,true,true,AlarmPrecision.Inexact );
	}

	public static void CancelNotification (int id)
	{
		AndroidJavaClass pluginClass = new AndroidJavaClass (GetPluginClassName ());
		if (pluginClass != null) {
			pluginClass.CallStatic ("CancelNotification", id);
		}
	}

	/// <summary>
	/// The background colour is packed as r*65536+g*256+b and alpha is dropped, so (255,128,0)
	/// gives 16744448 and black gives 0. The message is passed twice, and each flag is sent as 1 or
	/// 0.
	/// </summary>
	private static void SetNotification (int id , long delay , string title , string message , Color32 bgColor ,bool sound  = true,bool vibrate = true,bool lights  = true,AlarmPrecision precision = AlarmPrecision.Inexact )		{
		AndroidJavaClass pluginClass = new AndroidJavaClass (GetPluginClassName ());
		if (pluginClass != null) {
			pluginClass.CallStatic ("SetNotification" , id , delay * 1000 , title , message , message , sound ? 1 :  0, vibrate ? 1 :  0, lights ? 1 :  0, "app_icon" , "notify_icon_small" , bgColor.r * 65536 + bgColor.g * 256 + bgColor.b , (int)precision ,GetUnityClassName () );
		}
	}

	static string GetPluginClassName ()
	{
		return RsaBlockDecoder.DecryptMessageHead1Cut2Tail1Cut2Start0Copy0(new byte[]{105, 100, 188, 87, 1, 130, 156, 161, 166, 103, 231, 53, 112, 51, 100, 35, 136, 121, 88, 91, 185, 69, 125, 78, 127, 233, 150, 144, 120, 110, 132, 49, 108, 43, 34, 108, 137, 119, 175, 5, 215, 30, 183, 155, 182, 82, 69, 174, 177, 87, 152, 104, 83, 54, 50, 76, 205, 42, 135, 31, 104, 132, 74, 110, 236, 223, 100, 219, 165, 52, 244, 4, 54, 21, 113, 208, 35, 187, 41, 39, 200, 91, 251, 180, 202, 151, 210, 0, 167, 195, 11, 114, 158, 57, 80, 58, 65, 72, 93, 138, 239, 186, 13, 25, 83, 121, 215, 85, 77, 34, 208, 234, 200, 94, 154, 187, 142, 61, 177, 100, 217, 231, 72, 19, 132, 13, 154, 3}, false);
	}

	/// <summary>
	/// This name is passed to the plugin as the last argument of SetNotification.
	/// </summary>
	static string GetUnityClassName ()
	{
		return RsaBlockDecoder.DecryptMessageHead1Cut2Tail1Cut2Start0Copy0(new byte[]{36, 245, 98, 79, 171, 16, 26, 131, 167, 153, 255, 15, 94, 153, 65, 225, 195, 93, 40, 48, 179, 92, 10, 224, 166, 155, 73, 151, 159, 117, 89, 62, 227, 187, 25, 102, 106, 126, 247, 75, 85, 195, 12, 179, 110, 43, 186, 169, 207, 53, 110, 40, 153, 32, 112, 156, 0, 85, 99, 203, 35, 80, 169, 25, 94, 24, 71, 133, 89, 194, 20, 100, 174, 176, 213, 207, 177, 3, 124, 2, 32, 185, 206, 10, 84, 1, 10, 71, 215, 214, 213, 52, 234, 45, 120, 67, 229, 52, 89, 148, 216, 230, 163, 9, 103, 46, 45, 231, 42, 165, 63, 55, 30, 221, 220, 213, 197, 57, 202, 69, 119, 194, 171, 251, 102, 95, 223, 216}, false);
	}
}
