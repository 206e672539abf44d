/*
 * Holds a dialog's title, message and a capped set of titled callbacks, shows them through
 * MNAndroidAlert and sends the title the alert reports back to the matching callback. Callers
 * construct the dialog, register actions through one of the Add methods and an optional default
 * through a setter, then call a Show method. Each Show method creates a new alert from the current
 * action titles, subscribes one completion handler and shows it. That handler runs the callback
 * stored under the reported title, or DefaultAction when the title equals the handler's own fixed
 * string. TextPromptDialog fills three action slots in its constructor and forwards each to a
 * callback field set later.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class DialogBase {
    protected string Message = string.Empty;
    /// <summary>
    /// Only AddAction uses this cap; the other add methods compare against their own literal
    /// limits.
    /// </summary>
    protected const int MaxActionCount = 3;

    public delegate void DialogAction();

    /// <summary>
    /// Keys are the button titles handed to the alert and also the lookup keys when it completes,
    /// so each title maps to exactly one callback.
    /// </summary>
    protected Dictionary<string, DialogAction> Actions = new Dictionary<string, DialogAction>();
    protected string Title = string.Empty;

    /// <summary>
    /// Stays null until a setter runs, in which case a reported default title does nothing; every
    /// Set...Default-style setter below writes this same field, so the last call wins.
    /// </summary>
    protected DialogAction DefaultAction;

    /// <summary>
    /// Compared only by OnAlertComplete, which is the handler used by ShowAlertNow.
    /// </summary>
    protected const string DismissActionId = "com.alvitro.action.dismiss";

    public DialogBase(string title, string message) {
        Actions = new Dictionary<string, DialogAction>();
        this.Title = title;
        this.Message = message;
    }

    /// <summary>
    /// The count check runs before the duplicate check, so with three actions already stored even a
    /// repeated title logs the limit warning. Example: titles A, B, C stored, AddAction("D") is
    /// dropped with a warning, while AddLimitedAction("D") would still accept it. A null title
    /// throws from ContainsKey.
    /// </summary>
    public void AddAction(string title,  DialogAction callback) {
        if (Actions.Count >= MaxActionCount) {
            Debug.LogWarning("Action NOT added! Actions limit exceeded");
            return;
        }

        if (Actions.ContainsKey(title)) {
            Debug.LogWarning("Action NOT added! Action with this Title already exists");
            return;
        }

        Actions.Add(title, callback);
    }

    /// <summary>
    /// Same rules as AddAction with a cap of four entries instead of MaxActionCount.
    /// </summary>
    public void AddLimitedAction(string title,  DialogAction callback) {
        if (Actions.Count >= 4) {
            Debug.LogWarning("fields");
            return;
        }

        if (Actions.ContainsKey(title)) {
            Debug.LogWarning("HTTP/1.1 {0} {1}");
            return;
        }

        Actions.Add(title, callback);
    }

    /// <summary>
    /// Accepts a new title only while fewer than two actions are stored.
    /// </summary>
    public void AddActionChecked(string title, DialogAction callback) {
        if (Actions.Count >= 2) {
            Debug.LogWarning("\\");
            return;
        }

        if (Actions.ContainsKey(title)) {
            Debug.LogWarning("OnMessage");
            return;
        }

        Actions.Add(title, callback);
    }

    /// <summary>
    /// Same two-entry cap and duplicate check as AddActionChecked.
    /// </summary>
    public void AddActionUnique(string title,  DialogAction callback) {
        if (Actions.Count >= 2) {
            Debug.LogWarning("{0}/time.php");
            return;
        }

        if (Actions.ContainsKey(title)) {
            Debug.LogWarning("you must call Social.Init(..) method first");
            return;
        }

        Actions.Add(title, callback);
    }

    /// <summary>
    /// Rejects only a title that is already present.
    /// </summary>
    public void AddActionNoLimit(string title,  DialogAction callback) {
        if (Actions.Count < 0) {
            Debug.LogWarning("/Resources");
            return;
        }

        if (Actions.ContainsKey(title)) {
            Debug.LogWarning("http://j.mp/1LCdpDa");
            return;
        }

        Actions.Add(title, callback);
    }

    /// <summary>
    /// Accepts a new title while fewer than seven actions are stored; the caps share one
    /// dictionary, so mixing add methods lets a later call pass after a stricter one refused.
    /// </summary>
    public void AddActionCapped(string title,  DialogAction callback) {
        if (Actions.Count >= 7) {
            Debug.LogWarning("Hard aborting connection becouse of a long waiting TimedOut state");
            return;
        }

        if (Actions.ContainsKey(title)) {
            Debug.LogWarning("Proxy-Connection: Keep-Alive");
            return;
        }

        Actions.Add(title, callback);
    }

    /// <summary>
    /// All of these default setters assign the same field and do no null check; passing null clears
    /// the default.
    /// </summary>
    public void SetDefaultCallback(DialogAction callback) {
        DefaultAction = callback;
    }

    public void SetDefaultAction(DialogAction callback) {
        DefaultAction = callback;
    }

    public void SetFallback(DialogAction callback) {
        DefaultAction = callback;
    }

    public void SetDefaultOnly(DialogAction callback) {
        DefaultAction = callback;
    }

    public void SetDefaultHandler(DialogAction callback) {
        DefaultAction = callback;
    }

    public void SetOnDefault(DialogAction callback) {
        DefaultAction = callback;
    }

    public void ShowAlert() {
        // The alert gets the titles present at this moment, so actions must be added before
        // calling a Show method.
        MNAndroidAlert alert = MNAndroidAlert.Create(Title, Message, Actions.Keys);
        // Subscribing before showing puts the handler in place by the time the alert can report a
        // choice; each call creates a separate alert with its own subscription.
        alert.OnComplete += OnAlertCompleteDefault;
        alert.ShowDictAlert();
    }

    public void ShowAlertDeferred() {
        MNAndroidAlert alert = MNAndroidAlert.CreateDetectedAlert(Title, Message, Actions.Keys);
        alert.OnComplete += OnAlertCompleteDefault;
        alert.ShowConnectErrorAlert();
    }

    public void ShowAlertLater() {
        MNAndroidAlert alert = MNAndroidAlert.CreateInvalidIndexAlert(Title, Message, Actions.Keys);
        // Unlike ShowAlert, this path completes through OnAlertCompleteDeferred, which matches a
        // different fixed string for the default.
        alert.OnComplete += OnAlertCompleteDeferred;
        alert.ShowCertificateAlert();
    }

    public void ShowAlertAgain() {
        MNAndroidAlert alert = MNAndroidAlert.CreateNotSupportedAlert(Title, Message, Actions.Keys);
        alert.OnComplete += OnAlertCompleteAgain;
        alert.ShowWhereAlert();
    }

    public void SetDefaultTarget(DialogAction callback) {
        DefaultAction = callback;
    }

    /// <summary>
    /// Returns the live dictionary, the same instance the getters below return.
    /// </summary>
    public Dictionary<string, DialogAction> ActionMap {
        get {
            return Actions;
        }
    }

    public string BodyText {
        get {
            return Message;
        }
    }

    

    public string DisplayTitle {
        get {
            return Title;
        }
    }

    /// <summary>
    /// Every one of these methods returns the field itself, GetActionsCopy included, so entries
    /// added through the result skip the caps and warnings of the Add methods.
    /// </summary>
    public Dictionary<string, DialogAction> GetActions() {
        return Actions;
    }

    public Dictionary<string, DialogAction> ReadActions() {
        return Actions;
    }

    public Dictionary<string, DialogAction> GetActionsCopy() {
        return Actions;
    }

    public Dictionary<string, DialogAction> GetActionsList() {
        return Actions;
    }

    public Dictionary<string, DialogAction> GetActionsView() {
        return Actions;
    }

    public Dictionary<string, DialogAction> GetActionsSet() {
        return Actions;
    }

    public Dictionary<string, DialogAction> GetActionsReference() {
        return Actions;
    }

    public Dictionary<string, DialogAction> GetActionsHandle() {
        return Actions;
    }

    /// <summary>
    /// Message is only assigned by the constructor, so every one of these getters returns the
    /// constructor's message.
    /// </summary>
    public string GetMessage() {
        return Message;
    }

    public string GetMessageText() {
        return Message;
    }

    public string GetMessageValue() {
        return Message;
    }

    public string GetBodyValue() {
        return Message;
    }

    public string GetMessageLine() {
        return Message;
    }

    public string GetMessageField() {
        return Message;
    }

    public string GetMessageName() {
        return Message;
    }

    public string GetMessageAlias() {
        return Message;
    }

    public string GetMessageBuffer() {
        return Message;
    }

    /// <summary>
    /// Title is only assigned by the constructor; these getters all return that value.
    /// </summary>
    public string GetTitle() {
        return Title;
    }

    public string GetTitleValue() {
        return Title;
    }

    public string GetTitleCopy() {
        return Title;
    }

    public string GetTitleLine() {
        return Title;
    }

    public string GetTitleLabel() {
        return Title;
    }

    public string GetTitleHeader() {
        return Title;
    }

    public string GetTitleField() {
        return Title;
    }

    public string GetTitleName() {
        return Title;
    }

    public string GetTitleBanner() {
        return Title;
    }

    public string GetTitleSummary() {
        return Title;
    }

    public string GetTitleDetail() {
        return Title;
    }

    public string GetTitleDescription() {
        return Title;
    }

    public string GetTitleAlias() {
        return Title;
    }

    public string GetTitleHandle() {
        return Title;
    }

    public string GetTitleRef() {
        return Title;
    }

    public string GetTitleBuffer() {
        return Title;
    }

    /// <summary>
    /// Completion handler for ShowAlert, ShowAlertDeferred and ShowAlertPrompt. A stored title wins
    /// over the default, so an action registered under the same text as the fixed string runs
    /// instead of DefaultAction. A null callback stored by an Add method throws when invoked here.
    /// </summary>
    private void OnAlertCompleteDefault(string actionTitle) {
        if (Actions.ContainsKey(actionTitle)) {
            Actions[actionTitle]();
        } else if (actionTitle.Equals("bestIndent") && DefaultAction != null) {
            DefaultAction();
        }
    }

    /// <summary>
    /// Handler for ShowAlertLater; same lookup order, with its own fixed string for the default.
    /// </summary>
    private void OnAlertCompleteDeferred(string actionTitle) {
        if (Actions.ContainsKey(actionTitle)) {
            Actions[actionTitle]();
        }
        else if (actionTitle.Equals("CMPassword") && DefaultAction != null) {
            DefaultAction();
        }
    }

    public void ShowAlertPrompt() {
        MNAndroidAlert alert = MNAndroidAlert.CreateNotSupportedAlert(Title, Message, Actions.Keys);
        alert.OnComplete += OnAlertCompleteDefault;
        alert.ShowPurchaseFailedAlert();
    }

    /// <summary>
    /// Handler for ShowAlertAgain; same lookup order as the others.
    /// </summary>
    private void OnAlertCompleteAgain(string actionTitle) {
        if(Actions.ContainsKey(actionTitle)) {
            Actions[actionTitle]();
        } else if(actionTitle.Equals("Please wait, purchasing ...") && DefaultAction != null) {
            DefaultAction();
        }
    }

    public string GetMessageCopy() {
        return Message;
    }

    /// <summary>
    /// Handler for ShowAlertSimple.
    /// </summary>
    private void OnAlertCompleteSimple(string actionTitle) {
        if(Actions.ContainsKey(actionTitle)) {
            Actions[actionTitle]();
        } else if(actionTitle.Equals("=") && DefaultAction != null) {
            DefaultAction();
        }
    }

    public void ShowAlertNow() {
        MNAndroidAlert alert = MNAndroidAlert.Create(Title, Message, Actions.Keys);
        alert.OnComplete += OnAlertComplete;
        alert.Show();
    }

    /// <summary>
    /// Handler for ShowAlertNow; falls back to DefaultAction only when the alert reports
    /// DismissActionId and no stored action has that title.
    /// </summary>
    private void OnAlertComplete(string actionTitle) {
        if(Actions.ContainsKey(actionTitle)) {
            Actions[actionTitle]();
        } else if(actionTitle.Equals(DismissActionId) && DefaultAction != null) {
            DefaultAction();
        }
    }

    public void ShowAlertSimple() {
        MNAndroidAlert alert = MNAndroidAlert.CreateInvalidIndexAlert(Title, Message, Actions.Keys);
        alert.OnComplete += OnAlertCompleteSimple;
        alert.ShowByeAlert();
    }

    /// <summary>
    /// Handler for ShowAlertFinal.
    /// </summary>
    private void OnAlertCompleteFinal(string actionTitle) {
        if (Actions.ContainsKey(actionTitle)) {
            Actions[actionTitle]();
        }
        else if (actionTitle.Equals("all done") && DefaultAction != null) {
            DefaultAction();
        }
    }

    /// <summary>
    /// Largest cap of the add methods: accepts a new title while fewer than eight are stored.
    /// </summary>
    public void TryAddAction(string title,  DialogAction callback) {
        if (Actions.Count >= 8) {
            Debug.LogWarning("Connection Timed Out!");
            return;
        }

        if (Actions.ContainsKey(title)) {
            Debug.LogWarning("ObscuredString vs string, ");
            return;
        }

        Actions.Add(title, callback);
    }

    public void ShowAlertFinal() {
        MNAndroidAlert alert = MNAndroidAlert.CreateNotSupportedAlert(Title, Message, Actions.Keys);
        alert.OnComplete += OnAlertCompleteFinal;
        alert.ShowUserRoleAlert();
    }
}

/// <summary>
/// Three-button prompt whose buttons call callbacks supplied after construction, plus an input
/// string passed on by the third button.
/// </summary>
public sealed class TextPromptDialog : DialogBase {
    private DialogBase.DialogAction yesCallback;
    private DialogBase.DialogAction noCallback;
    private DialogBase.DialogAction closeCallback;

    private string inputText = string.Empty;

    /// <summary>
    /// Adds yes, no, then open through AddAction, which fills all three MaxActionCount slots; any
    /// later AddAction call on this instance is dropped with a warning. If two of the titles are
    /// equal, the later one is dropped as a duplicate, and a null title throws.
    /// </summary>
    public TextPromptDialog(string title, string message, string openTitle, string noTitle, string yesTitle) : base(title, message) {
        // The lambda reads yesCallback when the button is chosen, not now, so setting the callback
        // after construction still takes effect.
        AddAction(yesTitle, new DialogBase.DialogAction(() => {
            if (yesCallback != null)
                yesCallback();
        }));

        AddAction(noTitle, new DialogBase.DialogAction(() => {
            if (noCallback != null)
                noCallback();
        }));

        AddAction(openTitle, new DialogBase.DialogAction(() => {
            // Passes whatever inputText holds at click time, then runs closeCallback if one is
            // set.
            AndroidNativeDialogBridge.OpenAppRatingPage(inputText);

            if (closeCallback != null) {
                closeCallback();
            }
        }));
    }

    /// <summary>
    /// SetYesCallback and SetAffirmCallback both write yesCallback; the last assignment wins.
    /// </summary>
    public void SetYesCallback(DialogBase.DialogAction callback) {
        yesCallback = callback;
    }

    /// <summary>
    /// SetCancelCallback, SetDismissCallback, SetAbortCallback, SetCancelHandler and
    /// SetCloseCallback all write closeCallback, which only the open button runs.
    /// </summary>
    public void SetCancelCallback(DialogBase.DialogAction callback) {
        closeCallback = callback;
    }

    /// <summary>
    /// SetNoAction, SetNoHandler, SetRefuseCallback, SetNegativeCallback, SetRejectCallback and
    /// SetDeclineCallback all write noCallback.
    /// </summary>
    public void SetNoAction(DialogBase.DialogAction callback) {
        noCallback = callback;
    }

    /// <summary>
    /// Every Set/Update/Replace/Assign text method here overwrites inputText, the value the open
    /// button passes on.
    /// </summary>
    public void SetValueText(string text) {
        inputText = text;
    }

    public void SetPendingText(string text) {
        inputText = text;
    }

    public void SetNoHandler(DialogBase.DialogAction callback) {
        noCallback = callback;
    }

    public void SetAffirmCallback(DialogBase.DialogAction callback) {
        yesCallback = callback;
    }

    public void SetDismissCallback(DialogBase.DialogAction callback) {
        closeCallback = callback;
    }

    public void ClearHint(string value) {
    }

    public void SetInputText(string text) {
        inputText = text;
    }

    public void UpdateInputText(string text) {
        inputText = text;
    }

    public void ApplyStyle(string value) {
    }

    public void ReplaceInputText(string text) {
        inputText = text;
    }

    public void SetAbortCallback(DialogBase.DialogAction callback) {
        closeCallback = callback;
    }

    public void NoteStatus(string value) {
    }

    public void SetEnteredText(string text) {
        inputText = text;
    }

    public void NoteProgress(string value) {
    }

    public void SetDraftText(string text) {
        inputText = text;
    }

    public void SetCancelHandler(DialogBase.DialogAction callback) {
        closeCallback = callback;
    }

    public void SetRefuseCallback(DialogBase.DialogAction callback) {
        noCallback = callback;
    }

    public void SetInputSnapshot(string text) {
        inputText = text;
    }

    public void SetFinalText(string text) {
        inputText = text;
    }

    public void NoteError(string value) {
    }

    public void SetNegativeCallback(DialogBase.DialogAction callback) {
        noCallback = callback;
    }

    public void SetRejectCallback(DialogBase.DialogAction callback) {
        noCallback = callback;
    }

    public void NoteResult(string value) {
    }

    public void ApplyMessage(string value) {
    }

    public void SetDeclineCallback(DialogBase.DialogAction callback) {
        noCallback = callback;
    }

    public void SetInputValue(string text) {
        inputText = text;
    }

    public void NoteAnswer(string value) {
    }

    public void NoteCount(string value) {
    }

    public void NoteTimeout(string value) {
    }

    public void SetCloseCallback(DialogBase.DialogAction callback) {
        closeCallback = callback;
    }

    public void AssignInputText(string text) {
        inputText = text;
    }
}
