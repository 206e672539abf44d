using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The editor's popup: shows the title, the message and one button per action. A pressed button hides the popup and
/// runs its action; Close hides it and runs the default action.
/// </summary>
public class MNP_EditorUIController : MonoBehaviour
{
	private string title = string.Empty;
	private string message = string.Empty;
	private Dictionary<string, DialogBase.DialogAction> actions = new Dictionary<string, DialogBase.DialogAction>();
	private DialogBase.DialogAction defaultAction;

	public void SetTitle(string title) {
		this.title = title;
	}

	public void SetMessage(string message) {
		this.message = message;
	}

	public void SetActions(Dictionary<string, DialogBase.DialogAction> actions, DialogBase.DialogAction defaultAction) {
		this.actions = actions;
		this.defaultAction = defaultAction;
	}

	public void Show() {
		gameObject.SetActive(true);
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

	private void OnGUI() {
		GUILayout.Label(title);
		GUILayout.Label(message);
		foreach (KeyValuePair<string, DialogBase.DialogAction> action in actions) {
			if (GUILayout.Button(action.Key)) {
				Hide();
				action.Value();
				return;
			}
		}
		if (GUILayout.Button("Close")) {
			Hide();
			if (defaultAction != null) {
				defaultAction();
			}
		}
	}
}
