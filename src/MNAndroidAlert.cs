/*
 * Wraps a native Android dialog in a short-lived GameObject. Create builds the object and stores
 * the title, message and buttons. Show joins the button labels and passes them to the native
 * bridge with the theme from the platform settings. onPopUpCallBack hands the chosen result to
 * OnComplete and then destroys the object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class MNAndroidAlert : MonoBehaviour {

	private string _title = string.Empty;

	private string _message = string.Empty;

	/// <summary>
	/// Starts as an empty delegate, so onPopUpCallBack can invoke it even when no handler was
	/// attached.
	/// </summary>
	public Action<string> OnComplete = delegate(string obj) {};

	private IEnumerable<string> _buttons;

	public static MNAndroidAlert Create(string title, string message, IEnumerable<string> buttons) {
		// Each call makes a new "AndroidPopUp" GameObject that lives until onPopUpCallBack
		// destroys it.
		MNAndroidAlert dialog = new GameObject("AndroidPopUp").AddComponent<MNAndroidAlert>();
		dialog._title = title;
		dialog._message = message;
		dialog._buttons = buttons;
		return dialog;
	}

	/// <summary>
	/// These variants forward their arguments to Create unchanged.
	/// </summary>
	public static MNAndroidAlert CreateDetectedAlert(string title, string message, IEnumerable<string> buttons) => Create(title, message, buttons);
	public static MNAndroidAlert CreateInvalidIndexAlert(string title, string message, IEnumerable<string> buttons) => Create(title, message, buttons);
	public static MNAndroidAlert CreateNotSupportedAlert(string title, string message, IEnumerable<string> buttons) => Create(title, message, buttons);

	/// <summary>
	/// Reports the result first and then destroys the host object, so one instance handles one
	/// reply.
	/// </summary>
	public void onPopUpCallBack(string result) {
		OnComplete(result);
		Destroy(base.gameObject);
	}

	public void Show() {
		StringBuilder messageBuilder = new StringBuilder();
		IEnumerator<string> enumeratorButtons = _buttons.GetEnumerator();
		// The first label is appended without a separator, so ["OK","Cancel"] becomes "OK|Cancel"
		// and an empty sequence becomes "".
		if (enumeratorButtons.MoveNext()) {
			messageBuilder.Append(enumeratorButtons.Current);
		}
		while (enumeratorButtons.MoveNext()) {
			messageBuilder.Append("|");
			messageBuilder.Append(enumeratorButtons.Current);
		}
		AndroidNativeDialogBridge.ShowDialog(_title, _message, messageBuilder.ToString(), MNP_PlatformSettings.Instance.AndroidDialogTheme);
	}

	/// <summary>
	/// Each of these calls Show with the stored title, message and buttons.
	/// </summary>
	public void ShowDictAlert() => Show();
	public void ShowConnectErrorAlert() => Show();
	public void ShowCertificateAlert() => Show();
	public void ShowWhereAlert() => Show();
	public void ShowPurchaseFailedAlert() => Show();
	public void ShowByeAlert() => Show();
	public void ShowUserRoleAlert() => Show();
}
