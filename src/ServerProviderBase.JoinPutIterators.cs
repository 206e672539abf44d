/*
 * Posts forms to the game server through hand-written coroutine enumerators nested in
 * ServerProviderBase. When a step method runs with State 0, it builds a RequestForm from the
 * current user's fields, adding alias and data for uploads or a fallback message for downloads. It
 * then starts a Unity WWW request against the owner's base URL and publishes it as the current
 * item, so a coroutine runner waits on it. When a step method runs with State 1, it checks the
 * transport error, parses the response text into an ApiResponse and reports through OnError or a
 * success callback. The step methods and the flag-resetting methods share State and a cancel flag,
 * and any write of -1 ends the sequence because -1 matches no case.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public abstract partial class ServerProviderBase : MonoBehaviour
{
    private sealed partial class ControllerStartRequest : IEnumerator, IDisposable, IEnumerator<object>
    {
        /// <summary>
        /// Rewinding is not supported here; running the request again needs a fresh enumerator.
        /// </summary>
        public void Reset12()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Ends the sequence: -1 cast to uint is 4294967295, which matches no case, so the next
        /// MoveNext3 returns false and neither OnResult nor OnError runs, even if the WWW later
        /// completes.
        /// </summary>
        public void Dispose3()
        {
            this.Cancelled = true;
            this.State = -1;
        }

        /// <summary>
        /// Returns the object last published by step 0, which is the WWW request once the first
        /// step has run.
        /// </summary>
        private object ReadCurrentValue()
        {
            return this.Current8;
        }

        public void ThrowOnReset()
        {
            throw new NotSupportedException();
        }

        private object ReadCurrentItem()
        {
            return this.Current8;
        }

        /// <summary>
        /// Read by the coroutine runner after a step returns true; yielding a WWW makes Unity
        /// resume the coroutine only when that download has finished.
        /// </summary>
        object IEnumerator.Current
        {
            [DebuggerHidden] get
            {
                return this.Current8;
            }
        }

        /// <summary>
        /// Runs as a two-step state machine. Step 0 sends the controller-start form and yields the
        /// request. Step 1 turns the finished request into a single OnResult(bool) or
        /// OnError(string) call. Any other State value falls through to return false.
        /// </summary>
        public bool MoveNext3()
        {
            // State is set to -1 before the switch, so every path ends the sequence unless a case
            // stores the next state. This also covers a callback that throws out of the catch
            // block.
            uint state = (uint)this.State;
            this.State = -1;
            switch (state)
            {
                case 0u:
                    // A new form is built on each run, so fields from an earlier request are never
                    // carried over.
                    this.Form = new RequestForm();
                    RequestForm form = this.Form;
                    form.AddField("StartControllerModule", AppSettings.CurrentUser.Name);
                    form.AddField(">", AppSettings.CurrentUser.Path);
                    form.AddField("money", AppSettings.CurrentUser.Category);
                    form.AddField("System.Object", AppSettings.CurrentUser.Tag);
                    // The URL comes from formatting the owner's base URL into the pattern.
                    // BuildBracketForm turns the collected fields into the request body.
                    this.Request = new WWW(string.Format(")", this.Owner.GetBaseUrl()), ServerProviderBase.RequestForm.BuildBracketForm(this.Form));
                    // Publishing the request as Current8 is what lets the caller yield on it.
                    this.Current8 = this.Request;
                    // If Cancelled is already set, State stays -1, so the following call returns
                    // false without reading the response.
                    if (!this.Cancelled)
                    {
                        this.State = 1;
                    }
                    // Returning true hands the WWW to the coroutine runner. The next call happens
                    // after the download completes and takes the State 1 branch.
                    return true;
                case 1u:
                    // A non-empty transport error means the body is not parsed. The error text
                    // goes straight to OnError.
                    if (!string.IsNullOrEmpty(this.Request.error))
                    {
                        this.OnError(this.Request.error);
                    }
                    else
                    {
                        // Parsing and the OnResult call share this try. An exception from either
                        // one reaches OnError with its message instead of escaping the coroutine.
                        try
                        {
                            ApiResponse response = ServerProviderBase.ApiResponse.ParseResponseDto(this.Request.text);
                            if (string.IsNullOrEmpty(response.ErrorMessage))
                            {
                                // OnResult gets true only when Result equals the literal exactly,
                                // using ordinal and case-sensitive comparison. If Result is null,
                                // the Equals call throws, and the catch reports that exception
                                // through OnError.
                                this.OnResult(response.Result.Equals("__a"));
                            }
                            else
                            {
                                // Reached when the server filled ErrorMessage. The parsed Result
                                // is not looked at in that case.
                                this.OnError(response.ErrorMessage ?? string.Empty);
                            }
                        }
                        catch (Exception ex)
                        {
                            this.OnError(ex.Message);
                        }
                    }
                    // The sequence is now finished, so a further call falls to the final return
                    // false.
                    this.State = -1;
                    break;
            }
            return false;
        }

        /// <summary>
        /// Clears Cancelled but does not restart the request. With State at -1, the next MoveNext3
        /// still returns false. Only a caller storing State 0 would make it post again.
        /// </summary>
        public void Rewind2()
        {
            this.Cancelled = false;
            this.State = -1;
        }

        object IEnumerator<object>.Current
        {
            [DebuggerHidden] get
            {
                return this.Current8;
            }
        }

        private object ReadCurrentCopy()
        {
            return this.Current8;
        }

        /// <summary>
        /// Has the same effect as Dispose3: the enumerator is cancelled and finished.
        /// </summary>
        public void MarkDisposed()
        {
            this.Cancelled = true;
            this.State = -1;
        }

        private object ReadCurrentSnapshot()
        {
            return this.Current8;
        }

        public void ThrowOnSeek()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Has the same effect as Rewind2: Cancelled is cleared and State is left at -1.
        /// </summary>
        public void ClearDisposed()
        {
            this.Cancelled = false;
            this.State = -1;
        }

        public void ThrowOnClone()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Also clears Cancelled and sets State to -1, so no request step is re-entered.
        /// </summary>
        public void ResetFlags()
        {
            this.Cancelled = false;
            this.State = -1;
        }

        public void ThrowOnSave()
        {
            throw new NotSupportedException();
        }

        private object ReadCurrentBuffer()
        {
            return this.Current8;
        }

        public void MarkDisposedAgain()
        {
            this.Cancelled = true;
            this.State = -1;
        }

        private object ReadCurrentHandle()
        {
            return this.Current8;
        }

        public void ThrowOnLoad()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Follows the same two states as MoveNext3 but with other field names. It builds the body
        /// with BuildSignedForm and parses with ParseResponseFrom. The reply is again reduced to a
        /// bool passed to OnResult.
        /// </summary>
        public bool PlainTextRequestStep()
        {
            uint state = (uint)this.State;
            this.State = -1;
            switch (state)
            {
                case 0u:
                    this.Form = new RequestForm();
                    RequestForm form = this.Form;
                    form.AddField("plainText", AppSettings.CurrentUser.Name);
                    form.AddField("{0}/{1}/SceneRoot_{2}_config.ab", AppSettings.CurrentUser.Path);
                    form.AddField("cache-control", AppSettings.CurrentUser.Category);
                    form.AddField("Free:", AppSettings.CurrentUser.Tag);
                    // Uses the owner's base URL in this step's own format pattern, and the
                    // signed-form builder for the body.
                    this.Request = new WWW(string.Format("standaloneMacOSX", this.Owner.GetBaseUrl()), ServerProviderBase.RequestForm.BuildSignedForm(this.Form));
                    this.Current8 = this.Request;
                    if (!this.Cancelled)
                    {
                        this.State = 1;
                    }
                    return false;
                case 1u:
                    if (!string.IsNullOrEmpty(this.Request.error))
                    {
                        this.OnError(this.Request.error);
                    }
                    else
                    {
                        try
                        {
                            // A parse exception here is caught below and reported through OnError.
                            ApiResponse response = ServerProviderBase.ApiResponse.ParseResponseFrom(this.Request.text);
                            if (string.IsNullOrEmpty(response.ErrorMessage))
                            {
                                this.OnResult(response.Result.Equals("While parsing a tag, find an incorrect UTF-8 sequence."));
                            }
                            else
                            {
                                this.OnError(response.ErrorMessage ?? string.Empty);
                            }
                        }
                        catch (Exception ex)
                        {
                            this.OnError(ex.Message);
                        }
                    }
                    this.State = -1;
                    break;
            }
            return false;
        }

        /// <summary>
        /// Follows the same request-then-parse pattern, using BuildMacOsxForm for the body and
        /// ParseResponseDto for the reply. As in the other steps, OnResult receives the outcome of
        /// an exact string comparison against Result.
        /// </summary>
        public bool UpgradesRequestStep()
        {
            uint state = (uint)this.State;
            this.State = -1;
            switch (state)
            {
                case 0u:
                    this.Form = new RequestForm();
                    RequestForm form = this.Form;
                    form.AddField("upgrades", AppSettings.CurrentUser.Name);
                    form.AddField("Found duplicate %YAML directive.", AppSettings.CurrentUser.Path);
                    form.AddField("SignalR Connection", AppSettings.CurrentUser.Category);
                    form.AddField("you must call Social.Init(..) method first", AppSettings.CurrentUser.Tag);
                    this.Request = new WWW(string.Format("{\"Name\":\"", this.Owner.GetBaseUrl()), ServerProviderBase.RequestForm.BuildMacOsxForm(this.Form));
                    this.Current8 = this.Request;
                    if (!this.Cancelled)
                    {
                        this.State = 0;
                    }
                    return true;
                case 1u:
                    if (!string.IsNullOrEmpty(this.Request.error))
                    {
                        this.OnError(this.Request.error);
                    }
                    else
                    {
                        try
                        {
                            // Transport errors are checked before this line, so parsing only sees
                            // responses whose error text was empty.
                            ApiResponse response = ServerProviderBase.ApiResponse.ParseResponseDto(this.Request.text);
                            if (string.IsNullOrEmpty(response.ErrorMessage))
                            {
                                this.OnResult(response.Result.Equals("TransportConnectTimeout"));
                            }
                            else
                            {
                                this.OnError(response.ErrorMessage ?? string.Empty);
                            }
                        }
                        catch (Exception ex)
                        {
                            this.OnError(ex.Message);
                        }
                    }
                    this.State = -1;
                    break;
            }
            return true;
        }
    }

    /// <summary>
    /// Uploads an alias and data pair for the social layer's current user, then reports plain
    /// success or an error message. The caller fills Owner, Alias, Data and both callbacks before
    /// the first step. An int field starts at 0, so a new instance begins at the request-building
    /// step.
    /// </summary>
    private sealed class DataUploadRequest : IEnumerator, IDisposable, IEnumerator<object>
    {
        internal RequestForm Form;
        internal string Alias;
        internal string Data;
        /// <summary>
        /// Key and Value read and write the Alias and Data fields. Setting either name changes the
        /// same stored value that the step methods send.
        /// </summary>
        internal string Key { get => this.Alias; set => this.Alias = value; }
        internal string Value { get => this.Data; set => this.Data = value; }
        internal WWW Request;
        /// <summary>
        /// Receives the WWW error text, the server's ErrorMessage, or an exception message. It is
        /// called at most once per completed sequence.
        /// </summary>
        internal Action<string> OnError;
        /// <summary>
        /// Has no arguments; on success the parsed Result is not passed on.
        /// </summary>
        internal Action OnSuccess;
        internal ServerProviderBase Owner;
        internal object CurrentItem;
        /// <summary>
        /// When set before step 0 finishes, it keeps State at -1 so the response is never handled.
        /// </summary>
        internal bool DisposeRequested;
        /// <summary>
        /// 0 means send the request, 1 means handle the finished response, and -1 means done. Any
        /// value other than 0 or 1 ends the sequence.
        /// </summary>
        internal int State;

        public void ResetDisposed()
        {
            this.DisposeRequested = false;
            this.State = -1;
        }

        private object ReadCurrentFrame()
        {
            return this.CurrentItem;
        }

        /// <summary>
        /// Sends the upload and handles its reply. For example, a base URL B becomes B/put.php. The
        /// fields uid, alias and data carry the social user's name and this instance's Alias and
        /// Data.
        /// </summary>
        public bool MoveNext()
        {
            uint state = (uint)this.State;
            // Set to -1 first, so a throw in OnSuccess or OnError still leaves the enumerator
            // finished.
            this.State = -1;
            switch (state)
            {
                case 0u:
                    this.Form = new RequestForm();
                    RequestForm form = this.Form;
                    form.AddField("uid", Selravex.Social.SocialWrapper.CurrentUser.Name);
                    form.AddField("alias", this.Alias);
                    form.AddField("data", this.Data);
                    // BuildSignedForm produces the body from the three fields just added.
                    this.Request = new WWW(string.Format("{0}/put.php", this.Owner.GetBaseUrl()), ServerProviderBase.RequestForm.BuildSignedForm(this.Form));
                    this.CurrentItem = this.Request;
                    if (!this.DisposeRequested)
                    {
                        this.State = 1;
                    }
                    // Returning true yields the WWW; the coroutine resumes here once the upload
                    // completes.
                    return true;
                case 1u:
                    if (!string.IsNullOrEmpty(this.Request.error))
                    {
                        this.OnError(this.Request.error);
                    }
                    else
                    {
                        try
                        {
                            // If this parser yields null, reading ErrorMessage throws. The catch
                            // then sends that exception's message to OnError.
                            ApiResponse response = ServerProviderBase.ApiResponse.ParseResponseOrNull(this.Request.text);
                            if (string.IsNullOrEmpty(response.ErrorMessage))
                            {
                                // Success means the server sent no error message. Nothing in the
                                // reply body beyond that is checked.
                                this.OnSuccess();
                            }
                            else
                            {
                                this.OnError(response.ErrorMessage ?? string.Empty);
                            }
                        }
                        catch (Exception ex)
                        {
                            this.OnError(ex.Message);
                        }
                    }
                    this.State = -1;
                    break;
            }
            return false;
        }

        /// <summary>
        /// A variant of MoveNext that posts the same three values under other field names. It
        /// builds the body with BuildMacOsxForm and parses with ParseResponseFrom. The completion
        /// branch calls OnSuccess or OnError just as MoveNext does.
        /// </summary>
        public bool StatusHubRequestStep()
        {
            uint state = (uint)this.State;
            this.State = -1;
            switch (state)
            {
                case 0u:
                    this.Form = new RequestForm();
                    RequestForm form = this.Form;
                    form.AddField("StatusHub", Selravex.Social.SocialWrapper.CurrentUser.Name);
                    form.AddField("synchronousException", this.Alias);
                    form.AddField(" ", this.Data);
                    this.Request = new WWW(string.Format("WebSocketTransport", this.Owner.GetBaseUrl()), ServerProviderBase.RequestForm.BuildMacOsxForm(this.Form));
                    this.CurrentItem = this.Request;
                    if (!this.DisposeRequested)
                    {
                        this.State = 0;
                    }
                    return true;
                case 1u:
                    if (!string.IsNullOrEmpty(this.Request.error))
                    {
                        this.OnError(this.Request.error);
                    }
                    else
                    {
                        try
                        {
                            ApiResponse response = ServerProviderBase.ApiResponse.ParseResponseFrom(this.Request.text);
                            if (string.IsNullOrEmpty(response.ErrorMessage))
                            {
                                this.OnSuccess();
                            }
                            else
                            {
                                this.OnError(response.ErrorMessage ?? string.Empty);
                            }
                        }
                        catch (Exception ex)
                        {
                            this.OnError(ex.Message);
                        }
                    }
                    this.State = -1;
                    break;
            }
            return true;
        }

        public void ThrowOnReset()
        {
            throw new NotSupportedException();
        }

        public void ThrowOnSeek()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Another variant of the upload, using BuildMacOsxForm for the body and ParseResponseText
        /// for the reply. A transport error, a server error message or a thrown exception each lead
        /// to exactly one OnError call.
        /// </summary>
        public bool ContentLengthRequestStep()
        {
            uint state = (uint)this.State;
            this.State = -1;
            switch (state)
            {
                case 0u:
                    this.Form = new RequestForm();
                    RequestForm form = this.Form;
                    form.AddField("{", Selravex.Social.SocialWrapper.CurrentUser.Name);
                    form.AddField("string", this.Alias);
                    form.AddField("InputBuffer is null. ", this.Data);
                    this.Request = new WWW(string.Format("content-length", this.Owner.GetBaseUrl()), ServerProviderBase.RequestForm.BuildMacOsxForm(this.Form));
                    this.CurrentItem = this.Request;
                    if (!this.DisposeRequested)
                    {
                        this.State = 1;
                    }
                    return true;
                case 1u:
                    if (!string.IsNullOrEmpty(this.Request.error))
                    {
                        this.OnError(this.Request.error);
                    }
                    else
                    {
                        try
                        {
                            ApiResponse response = ServerProviderBase.ApiResponse.ParseResponseText(this.Request.text);
                            if (string.IsNullOrEmpty(response.ErrorMessage))
                            {
                                this.OnSuccess();
                            }
                            else
                            {
                                this.OnError(response.ErrorMessage ?? string.Empty);
                            }
                        }
                        catch (Exception ex)
                        {
                            this.OnError(ex.Message);
                        }
                    }
                    this.State = -1;
                    break;
            }
            return true;
        }

        public void ThrowOnClone()
        {
            throw new NotSupportedException();
        }

        private object ReadCurrentSlot()
        {
            return this.CurrentItem;
        }

        private object ReadCurrentToken()
        {
            return this.CurrentItem;
        }

        /// <summary>
        /// Clears DisposeRequested and leaves State at -1, so MoveNext returns false until a caller
        /// stores State 0 again.
        /// </summary>
        public void Rewind()
        {
            this.DisposeRequested = false;
            this.State = -1;
        }

        private object ReadCurrentMarker()
        {
            return this.CurrentItem;
        }

        [DebuggerHidden]
        public void Dispose()
        {
            this.DisposeRequested = true;
            this.State = -1;
        }

        private object ReadCurrentPointer()
        {
            return this.CurrentItem;
        }

        /// <summary>
        /// An upload variant that builds its body with BuildSignedForm2 and parses with
        /// ParseResponseText. Its completion branch reports the same way as MoveNext.
        /// </summary>
        public bool RequestFriendsStep()
        {
            uint state = (uint)this.State;
            this.State = -1;
            switch (state)
            {
                case 0u:
                    this.Form = new RequestForm();
                    RequestForm form = this.Form;
                    form.AddField("RequestFriends", Selravex.Social.SocialWrapper.CurrentUser.Name);
                    form.AddField("Y", this.Alias);
                    form.AddField("Validate", this.Data);
                    this.Request = new WWW(string.Format("[", this.Owner.GetBaseUrl()), ServerProviderBase.RequestForm.BuildSignedForm2(this.Form));
                    this.CurrentItem = this.Request;
                    if (!this.DisposeRequested)
                    {
                        this.State = 0;
                    }
                    return false;
                case 1u:
                    if (!string.IsNullOrEmpty(this.Request.error))
                    {
                        this.OnError(this.Request.error);
                    }
                    else
                    {
                        try
                        {
                            ApiResponse response = ServerProviderBase.ApiResponse.ParseResponseText(this.Request.text);
                            if (string.IsNullOrEmpty(response.ErrorMessage))
                            {
                                this.OnSuccess();
                            }
                            else
                            {
                                this.OnError(response.ErrorMessage ?? string.Empty);
                            }
                        }
                        catch (Exception ex)
                        {
                            this.OnError(ex.Message);
                        }
                    }
                    this.State = -1;
                    break;
            }
            return false;
        }

        /// <summary>
        /// The fields are assigned by the creating code, not here. State keeps its default of 0,
        /// which selects the request-building case.
        /// </summary>
        [DebuggerHidden]
        public DataUploadRequest()
        {
        }

        /// <summary>
        /// An upload variant that builds its body with BuildDefaultForm and parses with
        /// ParseResponseSafe. An empty ErrorMessage leads to OnSuccess, and anything else leads to
        /// OnError.
        /// </summary>
        public bool PingIntervalStep()
        {
            uint state = (uint)this.State;
            this.State = -1;
            switch (state)
            {
                case 0u:
                    this.Form = new RequestForm();
                    RequestForm form = this.Form;
                    form.AddField("-", Selravex.Social.SocialWrapper.CurrentUser.Name);
                    form.AddField("pingInterval", this.Alias);
                    form.AddField("N0", this.Data);
                    this.Request = new WWW(string.Format("joined", this.Owner.GetBaseUrl()), ServerProviderBase.RequestForm.BuildDefaultForm(this.Form));
                    this.CurrentItem = this.Request;
                    if (!this.DisposeRequested)
                    {
                        this.State = 1;
                    }
                    return false;
                case 1u:
                    if (!string.IsNullOrEmpty(this.Request.error))
                    {
                        this.OnError(this.Request.error);
                    }
                    else
                    {
                        try
                        {
                            ApiResponse response = ServerProviderBase.ApiResponse.ParseResponseSafe(this.Request.text);
                            if (string.IsNullOrEmpty(response.ErrorMessage))
                            {
                                this.OnSuccess();
                            }
                            else
                            {
                                this.OnError(response.ErrorMessage ?? string.Empty);
                            }
                        }
                        catch (Exception ex)
                        {
                            this.OnError(ex.Message);
                        }
                    }
                    this.State = -1;
                    break;
            }
            return true;
        }

        /// <summary>
        /// Hands the coroutine runner the WWW published by the last request-building step.
        /// </summary>
        object IEnumerator.Current
        {
            [DebuggerHidden] get
            {
                return this.CurrentItem;
            }
        }

        public void ThrowOnRestore()
        {
            throw new NotSupportedException();
        }

        private object ReadCurrentEntry()
        {
            return this.CurrentItem;
        }

        private object ReadCurrentNode()
        {
            return this.CurrentItem;
        }

        public void ThrowOnSave()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// An upload variant that builds its body with BuildMacOsxForm and parses with
        /// ParseResponseRaw. The State 1 handling matches the other steps: the transport error is
        /// checked first, then the server message, with the catch as the last resort.
        /// </summary>
        public bool ToolkitCheckStep()
        {
            uint state = (uint)this.State;
            this.State = -1;
            switch (state)
            {
                case 0u:
                    this.Form = new RequestForm();
                    RequestForm form = this.Form;
                    form.AddField("[ACTk] Obscured Cheating Detector: already running!", Selravex.Social.SocialWrapper.CurrentUser.Name);
                    form.AddField("[", this.Alias);
                    form.AddField("namingConvention", this.Data);
                    this.Request = new WWW(string.Format("lt", this.Owner.GetBaseUrl()), ServerProviderBase.RequestForm.BuildMacOsxForm(this.Form));
                    this.CurrentItem = this.Request;
                    if (!this.DisposeRequested)
                    {
                        this.State = 1;
                    }
                    return true;
                case 1u:
                    if (!string.IsNullOrEmpty(this.Request.error))
                    {
                        this.OnError(this.Request.error);
                    }
                    else
                    {
                        try
                        {
                            ApiResponse response = ServerProviderBase.ApiResponse.ParseResponseRaw(this.Request.text);
                            if (string.IsNullOrEmpty(response.ErrorMessage))
                            {
                                this.OnSuccess();
                            }
                            else
                            {
                                this.OnError(response.ErrorMessage ?? string.Empty);
                            }
                        }
                        catch (Exception ex)
                        {
                            this.OnError(ex.Message);
                        }
                    }
                    this.State = -1;
                    break;
            }
            return false;
        }

        private object ReadCurrentCell()
        {
            return this.CurrentItem;
        }

        private object ReadCurrentBlock()
        {
            return this.CurrentItem;
        }

        private object ReadCurrentRecord()
        {
            return this.CurrentItem;
        }

        private object ReadCurrentSegment()
        {
            return this.CurrentItem;
        }

        public void ThrowOnLoad()
        {
            throw new NotSupportedException();
        }

        object IEnumerator<object>.Current
        {
            [DebuggerHidden] get
            {
                return this.CurrentItem;
            }
        }

        /// <summary>
        /// Has the same effect as Rewind and ResetDisposed: the flag is cleared and State stays -1.
        /// </summary>
        public void ClearFlags()
        {
            this.DisposeRequested = false;
            this.State = -1;
        }

        /// <summary>
        /// An upload variant that builds its body with BuildSignedAvatarForm and parses with
        /// ParseResponseBody. The reply only decides between OnSuccess and OnError.
        /// </summary>
        public bool DetectorsRequestStep()
        {
            uint state = (uint)this.State;
            this.State = -1;
            switch (state)
            {
                case 0u:
                    this.Form = new RequestForm();
                    RequestForm form = this.Form;
                    form.AddField("Anti-Cheat Toolkit Detectors", Selravex.Social.SocialWrapper.CurrentUser.Name);
                    form.AddField("response", this.Alias);
                    form.AddField("R", this.Data);
                    this.Request = new WWW(string.Format("unk", this.Owner.GetBaseUrl()), ServerProviderBase.RequestForm.BuildSignedAvatarForm(this.Form));
                    this.CurrentItem = this.Request;
                    if (!this.DisposeRequested)
                    {
                        this.State = 0;
                    }
                    return false;
                case 1u:
                    if (!string.IsNullOrEmpty(this.Request.error))
                    {
                        this.OnError(this.Request.error);
                    }
                    else
                    {
                        try
                        {
                            ApiResponse response = ServerProviderBase.ApiResponse.ParseResponseBody(this.Request.text);
                            if (string.IsNullOrEmpty(response.ErrorMessage))
                            {
                                this.OnSuccess();
                            }
                            else
                            {
                                this.OnError(response.ErrorMessage ?? string.Empty);
                            }
                        }
                        catch (Exception ex)
                        {
                            this.OnError(ex.Message);
                        }
                    }
                    this.State = -1;
                    break;
            }
            return false;
        }

        /// <summary>
        /// IEnumerator.Reset is not supported. Calling it throws NotSupportedException instead of
        /// returning to State 0.
        /// </summary>
        [DebuggerHidden]
        public void Reset()
        {
            throw new NotSupportedException();
        }
    }

    private sealed partial class DownloadEnumerator : IEnumerator, IDisposable, IEnumerator<object>
    {
        /// <summary>
        /// Holds the form from the latest request step so the enumerator keeps a reference to it.
        /// </summary>
        internal RequestForm Form;
        /// <summary>
        /// Sent as the second form field of the request alongside the user name.
        /// </summary>
        internal string FallbackMessage;
        internal WWW Request;
        internal Action<string> OnError;
        /// <summary>
        /// Receives the decoded string taken from the server's Result, not the raw response text.
        /// </summary>
        internal Action<string> OnSuccess;
        internal ServerProviderBase Owner;
        internal object CurrentItem;
        internal bool DisposeRequested;
        /// <summary>
        /// 0 means send, 1 means handle the reply, and -1 means finished. It is shared by
        /// EventSourceStep and the flag methods below.
        /// </summary>
        internal int State;

        private object ReadCurrentLabel()
        {
            return this.CurrentItem;
        }

        private object ReadCurrentHolder()
        {
            return this.CurrentItem;
        }

        private object ReadCurrentStamp()
        {
            return this.CurrentItem;
        }

        private object ReadCurrentTicket()
        {
            return this.CurrentItem;
        }

        private object ReadCurrentPayload()
        {
            return this.CurrentItem;
        }

        public void ResetDisposedFlag()
        {
            this.DisposeRequested = false;
            this.State = -1;
        }

        /// <summary>
        /// Sets DisposeRequested and ends the sequence. A pending response is then ignored.
        /// </summary>
        public void MarkDisposed()
        {
            this.DisposeRequested = true;
            this.State = -1;
        }

        public void ClearDisposedFlag()
        {
            this.DisposeRequested = false;
            this.State = -1;
        }

        public void ResetFlagsAgain()
        {
            this.DisposeRequested = false;
            this.State = -1;
        }

        private object ReadCurrentKey()
        {
            return this.CurrentItem;
        }

        private object ReadCurrentIndex()
        {
            return this.CurrentItem;
        }

        private object ReadCurrentSource()
        {
            return this.CurrentItem;
        }

        private object ReadCurrentTarget()
        {
            return this.CurrentItem;
        }

        public void ClearFlagsAgain()
        {
            this.DisposeRequested = false;
            this.State = -1;
        }

        public bool EventSourceStep()
        {
            uint state = (uint)this.State;
            this.State = -1;
            switch (state)
            {
                case 0u:
                    this.Form = new RequestForm();
                    RequestForm form = this.Form;
                    form.AddField("true", AppSettings.CurrentUser.Name);
                    form.AddField(" ", this.FallbackMessage);
                    this.Request = new WWW(string.Format("EventSource Receiver Thread", this.Owner.GetBaseUrl()), ServerProviderBase.RequestForm.BuildBracketForm(this.Form));
                    this.CurrentItem = this.Request;
                    // When disposal was requested, State stays -1, so the reply is never decoded
                    // and neither callback fires.
                    if (!this.DisposeRequested)
                    {
                        this.State = 1;
                    }
                    return true;
                case 1u:
                    if (!string.IsNullOrEmpty(this.Request.error))
                    {
                        this.OnError(this.Request.error);
                    }
                    else
                    {
                        try
                        {
                            ApiResponse response = ServerProviderBase.ApiResponse.ParseResponseBody(this.Request.text);
                            if (string.IsNullOrEmpty(response.ErrorMessage))
                            {
                                // DecodeResult runs inside the try. If decoding throws, the
                                // exception message reaches OnError instead of OnSuccess being
                                // called.
                                this.OnSuccess(this.Owner.DecodeResult(response.Result));
                            }
                            else
                            {
                                // A server-side error skips decoding entirely. Only the message is
                                // reported.
                                this.OnError(response.ErrorMessage ?? string.Empty);
                            }
                        }
                        catch (Exception ex)
                        {
                            this.OnError(ex.Message);
                        }
                    }
                    this.State = -1;
                    break;
            }
            return false;
        }

        private object ReadCurrentBucket()
        {
            return this.CurrentItem;
        }

        /// <summary>
        /// Clears DisposeRequested and leaves State at -1, so EventSourceStep returns false until
        /// State is set to 0 again.
        /// </summary>
        public void ClearState()
        {
            this.DisposeRequested = false;
            this.State = -1;
        }

        private object ReadCurrentQueue()
        {
            return this.CurrentItem;
        }

        public void ClearStateAgain()
        {
            this.DisposeRequested = false;
            this.State = -1;
        }

        private object ReadCurrentStack()
        {
            return this.CurrentItem;
        }

        /// <summary>
        /// Restarting a download in place is not supported; a new enumerator is needed.
        /// </summary>
        public void ThrowOnReset()
        {
            throw new NotSupportedException();
        }

        public void ResetState()
        {
            this.DisposeRequested = false;
            this.State = -1;
        }

        /// <summary>
        /// Has the same effect as MarkDisposed: the flag is set and the sequence ends.
        /// </summary>
        public void MarkDisposedAgain()
        {
            this.DisposeRequested = true;
            this.State = -1;
        }

        private object ReadCurrentAnchor()
        {
            return this.CurrentItem;
        }
    }
}
