using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Program.Tests.Dialogs
{
	public class DialogTests : EngineTest
	{
		const string Popups = "com.stansassets.mnp.NativePopupsManager";

		static NativeCalls.Call Last => NativeCalls.All[NativeCalls.All.Count - 1];

		static void Answer(string popup, string result)
		{
			GameObject.Find(popup).SendMessage("onPopUpCallBack", result);
			EngineHost.Step(0.1f);
			Assert.Null(GameObject.Find(popup));
		}

		[Fact]
		public void AlertRunsTheAnsweredButtonOrTheDefaultOnDismiss()
		{
			string ran = null;
			var dialog = new DialogBase("T", "M");
			dialog.AddAction("Yes", () => ran = "yes");
			dialog.AddAction("No", () => ran = "no");
			dialog.SetDefaultCallback(() => ran = "default");
			dialog.ShowAlertNow();
			Assert.Equal((Popups, "ShowDialog"), (Last.ClassName, Last.Method));
			Assert.Equal(new object[] { "T", "M", "Yes|No", 0 }, Last.Args);
			Answer("AndroidPopUp", "No");
			Assert.Equal("no", ran);

			dialog.ShowAlertNow();
			Answer("AndroidPopUp", "com.alvitro.action.dismiss");
			Assert.Equal("default", ran);
		}

		[Fact]
		public void AlertRefusesAFourthOrRepeatedButton()
		{
			var warnings = new List<string>();
			Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Warning) warnings.Add(text); };
			var dialog = new DialogBase("T", "M");
			foreach (string title in new[] { "A", "B", "A", "C", "D" })
				dialog.AddAction(title, () => { });
			Assert.Equal(new[] { "A", "B", "C" }, dialog.GetActions().Keys);
			Assert.Equal(new[] { "Action NOT added! Action with this Title already exists", "Action NOT added! Actions limit exceeded" }, warnings);
		}

		[Fact]
		public void RateUsRunsYesAndNoAndOpensTheRatingPage()
		{
			var ran = new List<string>();
			var dialog = new TextPromptDialog("R", "M", "Rate", "No", "Later");
			dialog.SetYesCallback(() => ran.Add("yes"));
			dialog.SetNoAction(() => ran.Add("no"));
			dialog.SetCancelCallback(() => ran.Add("close"));
			dialog.SetInputText("market://details?id=x");
			dialog.ShowAlertNow();
			Assert.Equal("Later|No|Rate", Last.Args[2]);
			Answer("AndroidPopUp", "Later");
			dialog.ShowAlertNow();
			Answer("AndroidPopUp", "No");
			dialog.ShowAlertNow();
			Answer("AndroidPopUp", "Rate");
			Assert.Equal(new[] { "yes", "no", "close" }, ran);
			Assert.Equal((Popups, "OpenAppRatingPage"), (Last.ClassName, Last.Method));
			Assert.Equal(new object[] { "market://details?id=x" }, Last.Args);
		}

		[Fact]
		public void IosAlertShowsThroughTheBridgeAndAnswers()
		{
			string got = null;
			MNIOSAlert alert = MNIOSAlert.Create("T", "M", new[] { "Ok", "Cancel" });
			alert.OnComplete += result => got = result;
			alert.Show();
			Assert.Equal(("IosNativeDialogBridge", "ShowDialog"), (Last.ClassName, Last.Method));
			Assert.Equal(new object[] { "T", "M", "Ok|Cancel" }, Last.Args);
			Answer("IOSPopUp", "Cancel");
			Assert.Equal("Cancel", got);
		}

		[Fact]
		public void EditorSimulatorShowsThePopupAndRunsTheChosenAction()
		{
			string ran = null;
			var actions = new Dictionary<string, DialogBase.DialogAction> { ["Yes"] = () => ran = "yes", ["No"] = () => ran = "no" };
			MNP_EditorTesting.Instance.ShowPopup("T", "M", actions, () => ran = "default");
			EngineHost.Step(0.1f);
			Assert.Equal("T\nM\n[Yes]\n[No]\n[Close]\n", EngineHost.GuiText);
			EngineHost.Click("No");
			EngineHost.Step(0.1f);
			Assert.Equal("no", ran);
			EngineHost.Step(0.1f);
			Assert.Equal("", EngineHost.GuiText);
		}
	}
}
