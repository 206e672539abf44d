/*
 * Shows a native iOS dialog from a new "IOSPopUp" GameObject. Create stores the title, message and
 * buttons. Show sends them to the iOS bridge as one "|"-joined string. onPopUpCallBack forwards
 * the result to OnComplete and then destroys the object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine.UI;
using UnityEngine;

public class MNIOSAlert : MonoBehaviour {

	private string _title = string.Empty;

	private string _message = string.Empty;

	/// <summary>
	/// The empty default delegate lets onPopUpCallBack invoke it even if no handler was added.
	/// </summary>
	public Action<string> OnComplete = delegate(string obj) {};

	private IEnumerable<string> _buttons;

	public static MNIOSAlert Create(string title, string message, IEnumerable<string> buttons) {
		MNIOSAlert dialog = new GameObject("IOSPopUp").AddComponent<MNIOSAlert>();
		dialog._title = title;
		dialog._message = message;
		dialog._buttons = buttons;
		return dialog;
	}

	public void onPopUpCallBack(string result) {
		OnComplete(result);
		Destroy(base.gameObject);
	}

	public void Show() {
		StringBuilder messageBuilder = new StringBuilder();
		IEnumerator<string> enumeratorButtons = _buttons.GetEnumerator();
		// The first label is appended without a separator, so ["Yes","No","Later"] becomes
		// "Yes|No|Later". No theme is passed, unlike the Android dialog.
		if (enumeratorButtons.MoveNext()) {
			messageBuilder.Append(enumeratorButtons.Current);
		}
		while (enumeratorButtons.MoveNext()) {
			messageBuilder.Append("|");
			messageBuilder.Append(enumeratorButtons.Current);
		}
		IosNativeDialogBridge.ShowDialog(_title, _message, messageBuilder.ToString());
	}
}
