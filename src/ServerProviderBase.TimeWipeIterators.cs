/*
 * Two hand-written coroutine iterators post signed forms to the gateway: one asks time.php for a
 * server timestamp, the other asks wipe.php to act on the current user id. Each MoveNext runs in
 * two steps. The first step builds the form and yields the WWW request, which a Unity coroutine
 * waits on. The second step reads the reply, parses it as an ApiResponse and reports through the
 * error or success callback. State -1 means finished, and Dispose sets it along with a flag that
 * keeps the first step from arming the second.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base class to communicate with a gateway server via http
/// </summary>

public abstract partial class ServerProviderBase : MonoBehaviour
{
    private sealed partial class LongRequestIterator : IEnumerator, IDisposable, IEnumerator<object>
    {
        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Dispose()
        {
            this.DisposeRequested = true;
            this.State = -1;
        }
        public bool MoveNext()
        {
            // State is reset to -1 before dispatch, so any state other than 0 or 1, or an
            // exception escaping a step, leaves the iterator finished and later calls return
            // false.
            uint previousState = (uint)State;
            State = -1;
            bool result = false;
            switch (previousState)
            {
                case 0u:
                    RequestForm = new RequestForm();
                    WebRequest = new WWW(string.Format("{0}/time.php", Owner.GetBaseUrl()), ServerProviderBase.RequestForm.BuildSignedForm(RequestForm));
                    CurrentResult = WebRequest;
                    // If Dispose was already called, the request is still yielded once, but the
                    // state stays -1 and the reply is never read.
                    if (!DisposeRequested)
                    {
                        State = 1;
                    }
                    // Returning true hands the WWW out as Current; the caller resumes with the
                    // next MoveNext once it completes.
                    result = true;
                    break;
                case 1u:
                    if (!string.IsNullOrEmpty(WebRequest.error))
                    {
                        OnError(WebRequest.error);
                    }
                    else
                    {
                        try
                        {
                            // A null response or Result, or a non-numeric Result such as "12x",
                            // throws here and is reported through OnError by the catch below.
                            ServerProviderBase.ApiResponse response = ServerProviderBase.ApiResponse.ParseResponseOrNull(WebRequest.text);
                            if (string.IsNullOrEmpty(response.ErrorMessage))
                            {
                                // Trim drops surrounding whitespace, so a body result of "123\n"
                                // parses as 123.
                                OnSuccess(long.Parse(response.Result.Trim()));
                            }
                            else
                            {
                                OnError(response.ErrorMessage ?? string.Empty);
                            }
                        }
                        catch (Exception ex)
                        {
                            OnError(ex.Message);
                        }
                    }
                    // Both branches end the iterator, so the following MoveNext returns false.
                    State = -1;
                    break;
            }
            return result;
        }
        object System.Collections.IEnumerator.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get
            {
                return this.CurrentResult;
            }
        }
    }
    private sealed partial class FormRequestIterator : IEnumerator, IDisposable, IEnumerator<object>
    {
        /// <summary>
        /// The creator sets owner and both callbacks before the first MoveNext; form, request and
        /// current are filled by the first step.
        /// </summary>
        internal RequestForm form;
        internal WWW request;
        internal Action<string> onError;
        internal Action onSuccess;
        internal ServerProviderBase owner;
        internal object current;
        internal bool disposing;
        /// <summary>
        /// 0 runs the request step, 1 the reply step, and -1 means finished.
        /// </summary>
        internal int state;
        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Dispose()
        {
            this.disposing = true;
            this.state = -1;
        }
        public bool MoveNext()
        {
            uint previousState = (uint)state;
            state = -1;
            bool result = false;
            switch (previousState)
            {
                case 0u:
                    form = new RequestForm();
                    // Unlike the time request, which signs an empty form, this one carries the
                    // user id.
                    form.AddField("uid", AppSettings.Instance.UserId);
                    request = new WWW(string.Format("{0}/wipe.php", owner.GetBaseUrl()), RequestForm.BuildSignedForm(form));
                    current = request;
                    if (!disposing)
                    {
                        state = 1;
                    }
                    result = true;
                    break;
                case 1u:
                    if (!string.IsNullOrEmpty(request.error))
                    {
                        onError(request.error);
                    }
                    else
                    {
                        try
                        {
                            ServerProviderBase.ApiResponse response = ServerProviderBase.ApiResponse.ParseResponseOrNull(request.text);
                            if (string.IsNullOrEmpty(response.ErrorMessage))
                            {
                                // Only the absence of an error message counts as success; the
                                // Result is not read.
                                onSuccess();
                            }
                            else
                            {
                                onError(response.ErrorMessage ?? string.Empty);
                            }
                        }
                        catch (Exception ex)
                        {
                            onError(ex.Message);
                        }
                    }
                    state = -1;
                    break;
            }
            return result;
        }
    }
}
