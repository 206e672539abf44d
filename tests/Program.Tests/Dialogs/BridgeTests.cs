using UnityEngine;
using Xunit;

namespace Program.Tests.Dialogs
{
	public class BridgeTests : EngineTest
	{
		[Fact]
		public void PreloaderAndMessageSendTheirNativeCallsWithTheTheme()
		{
			MNP_PlatformSettings.Instance.AndroidDialogTheme = LogSeverity.HoloLight;
			try
			{
				AndroidNativeDialogBridge.ShowPreloader("T", "M", LogSeverity.DeviceDefaultDark);
				AndroidNativeDialogBridge.HidePreloader();
				AndroidNativeDialogBridge.ShowMessage("T", "M", "Ok", LogSeverity.HoloDark);
				MNAndroidAlert.Create("A", "B", new[] { "X" }).Show();
			}
			finally { MNP_PlatformSettings.Instance.AndroidDialogTheme = LogSeverity.Traditional; }
			var calls = NativeCalls.All;
			Assert.All(calls, c => Assert.Equal("com.stansassets.mnp.NativePopupsManager", c.ClassName));
			Assert.Equal(new[] { "ShowPreloader", "HidePreloader", "ShowMessage", "ShowDialog" }, calls.ConvertAll(c => c.Method));
			Assert.Equal(new object[] { "T", "M", 3 }, calls[0].Args);
			Assert.Empty(calls[1].Args);
			Assert.Equal(new object[] { "T", "M", "Ok", 1 }, calls[2].Args);
			Assert.Equal(2, calls[3].Args[3]);
		}

		[Fact]
		public void NotificationsAreSetAndCancelledOnThePluginClass()
		{
			AndroidPluginBridge.ShowNotification(7, "T", "M", 10);
			AndroidPluginBridge.CancelNotification(7);
			NativeCalls.Call set = NativeCalls.All[0], cancel = NativeCalls.All[1];
			Assert.Equal("SetNotification", set.Method);
			Assert.Equal(new object[] { 7, 10000L, "T", "M", "M", 1, 1, 1, "app_icon", "notify_icon_small", 0, 0 }, set.Args[..12]);
			Assert.IsType<string>(set.Args[12]);
			Assert.NotEqual(set.ClassName, set.Args[12]);
			Assert.Equal((set.ClassName, "CancelNotification"), (cancel.ClassName, cancel.Method));
			Assert.Equal(new object[] { 7 }, cancel.Args);
		}
	}
}
