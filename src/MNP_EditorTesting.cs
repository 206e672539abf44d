/*
 * Keeps one object alive across scene loads that builds a hidden popup UI from a Resources prefab
 * and lets callers fill in its title, message and actions, then show it. Awake must run before
 * ShowPopup, since it sets the controller.
 */
using UnityEngine;
using System.Collections.Generic;

public class MNP_EditorTesting : MNP_Singleton<MNP_EditorTesting>
{
    private MNP_EditorUIController s_UIController;
    
    private void Awake() {
        Object.DontDestroyOnLoad(gameObject);
        GameObject controllerObject = Instantiate(Resources.Load<GameObject>("MNP_EditorTestingUI"));
        // Parenting under this persistent object means the UI also survives scene loads.
        controllerObject.transform.SetParent(transform);
        s_UIController = controllerObject.GetComponent<MNP_EditorUIController>();
        // Starts hidden so the popup appears only once ShowPopup is called.
        s_UIController.Hide();
    }
    
    public void ShowPopup(string title, string message, Dictionary<string, DialogBase.DialogAction> actions, DialogBase.DialogAction defaultAction) {
        s_UIController.SetTitle(title);
        s_UIController.SetMessage(message);
        s_UIController.SetActions(actions, defaultAction);
        s_UIController.Show();
    }
    
    private void Start() { }
}
