/*
 * Wraps a UnityWebRequest so callers can start a GET or POST, subscribe to success, failure and
 * progress events, and read the response as text, bytes or parsed JSON. Start attaches a download
 * handler from CreateDownloadHandler. It then either drives the request on a coroutine that polls
 * about sixty times a second, or, when DeviceTypeDetector reports the editor is not playing, loops
 * on the calling thread. Each poll runs CheckTimeout, which tracks byte progress, raises
 * Progressed and flags a stall. Once IsCompleted holds, Complete fires the matching outcome event
 * and clears all handlers, then Stop aborts and resets the per-request flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

public class AsyncWebRequest
{
    /// <summary>
    /// The events start as empty delegates, but ClearHandlers sets them to null after each outcome,
    /// so subscribers must be added again for every new request.
    /// </summary>
    public event Action<AsyncWebRequest> Succeeded = delegate { };

    public event Action<AsyncWebRequest> Failed = delegate { };

    public event Action<AsyncWebRequest> Progressed = delegate { };

    private Coroutine routine;

    private UnityWebRequest request;

    private ChunkedDownloadHandler downloadHandler;

    private bool aborted;

    private object userData;

    private bool timedOut;

    /// <summary>
    /// Real time of the last observed change in DownloadedBytes; CheckTimeout measures stalls from
    /// it, and Start seeds it so the first interval counts from send time.
    /// </summary>
    private float lastProgressTime;

    /// <summary>
    /// Seconds without any byte progress before the request counts as timed out; it limits stalls,
    /// not the total duration.
    /// </summary>
    private readonly float timeout;

    private int lastDownloadedBytes;

    private FileUri uri;

    private bool checkCertificate;

    private bool certificateCheckFailed;

    public int DownloadedBytes
    {
        get
        {
            // When the editor is not playing, the handler is never attached to the request, so the
            // count comes from the request itself.
            return DeviceTypeDetector.IsEditorNotPlaying() ? (int)request.downloadedBytes : downloadHandler.BytesReceived;
        }
    }

    public int TotalBytes
    {
        get
        {
            return DeviceTypeDetector.IsEditorNotPlaying() ? 0 : downloadHandler.ExpectedLength;
        }
    }

    public bool IsCompleted
    {
        get
        {
            return request != null && (request.isDone || IsStopped);
        }
    }

    public bool IsStopped
    {
        get
        {
            // Any of these flags ends the request at once, even while bytes are still arriving.
            if (certificateCheckFailed || request.isError || timedOut)
            {
                return true;
            }

            // A non-2xx code only counts once the request is done, so the code read mid-transfer
            // does not stop it early.
            if (!IsResponseCodeSuccess() && !IsInProgress())
            {
                return true;
            }

            return false;
        }
    }

    public bool IsCompletedSuccessfully
    {
        get
        {
            return IsCompleted && !IsStopped;
        }
    }

    public string ResponseTextProperty
    {
        get
        {
            return request.downloadHandler.text;
        }
    }

    public byte[] ResponseData
    {
        get
        {
            return request.downloadHandler.data;
        }
    }

    public string ErrorSummaryProperty
    {
        get
        {
            return BuildErrorSummary();
        }
    }

    public string Url
    {
        get
        {
            return uri.OriginalString;
        }
    }

    public float DownloadProgress
    {
        get
        {
            // For example, 250 of 1000 bytes gives 0.25; with no known length, including editor
            // mode where TotalBytes is 0, progress stays 0.
            return TotalBytes > 0 ? ((float)DownloadedBytes / (float)TotalBytes) : 0;
        }
    }

    public AsyncWebRequest(float timeout = 5f)
    {
        this.timeout = timeout;
        ResetState();
    }

    private void ClearHandlers()
    {
        Succeeded = null;
        Failed = null;
        Progressed = null;
    }

    public void SetUserData(object data)
    {
        userData = data;
    }

    public T GetUserData<T>()
    {
        return (T)userData;
    }

    public virtual void StartGet(string url, bool checkCertificate)
    {
        this.checkCertificate = checkCertificate;
        Start(UnityWebRequest.Get(url));
    }

    // Other names RequestFactory calls the same members by.
    public void AddSucceededHandler(Action<AsyncWebRequest> handler) => Succeeded += handler;
    public void AddSucceededHandlerAlt(Action<AsyncWebRequest> handler) => Succeeded += handler;
    public void AddFailedHandler(Action<AsyncWebRequest> handler) => Failed += handler;
    public void AddFailedHandlerAlt(Action<AsyncWebRequest> handler) => Failed += handler;
    public void AddFailedHandlerTwo(Action<AsyncWebRequest> handler) => Failed += handler;
    public void AddFailedHandlerThree(Action<AsyncWebRequest> handler) => Failed += handler;
    public void AddProgressHandler(Action<AsyncWebRequest> handler) => Progressed += handler;
    public void AddProgressHandlerAlt(Action<AsyncWebRequest> handler) => Progressed += handler;
    public void SetUserDataAlt(object data) => SetUserData(data);
    public void StartGetAlt(string url, bool checkCertificate) => StartGet(url, checkCertificate);
    /// <summary>
    /// Same as StartGet here; no cache setting is changed.
    /// </summary>
    public void StartGetUncached(string url, bool checkCertificate) => StartGet(url, checkCertificate);

    public virtual void StartPost(string url, string postData, bool checkCertificate)
    {
        this.checkCertificate = checkCertificate;
        Start(UnityWebRequest.Post(url, postData));
    }

    public virtual void StartPostWithHeaders(string url, Dictionary<string, string> formFields, bool checkCertificate)
    {
        this.checkCertificate = checkCertificate;
        Start(UnityWebRequest.Post(url, formFields));
    }

    private void Log(string message)
    {
        Debug.Log(message);
    }

    private bool IsInProgress()
    {
        return request.isDone == false;
    }

    /// <summary>
    /// Waits in real time, so Time.timeScale does not slow polling or the timeout check.
    /// </summary>
    private IEnumerator RunRequest()
    {
        SendRequest();
        while (!IsCompleted)
        {
            yield return new WaitForSecondsRealtime(0.016666668f);
            CheckTimeout();
        }

        Complete();
    }

    private bool IsResponseCodeSuccess()
    {
        return (request.responseCode >= 200L && request.responseCode <= 299L);
    }

    /// <summary>
    /// With timeout 5, bytes last changing at t=10 and no change by t=15.2, the gap 5.2 is not
    /// below 5, so timedOut becomes true; a gap of exactly 5 also times out. Any byte change
    /// restarts the clock.
    /// </summary>
    private void CheckTimeout()
    {
        if (lastDownloadedBytes != DownloadedBytes)
        {
            lastDownloadedBytes = DownloadedBytes;
            lastProgressTime = Time.realtimeSinceStartup;
        }
        else
        {
            timedOut = !(Time.realtimeSinceStartup - lastProgressTime < timeout);
        }

        RaiseProgress();
    }

    private void Complete()
    {
        // Only the synchronous editor path needs this explicit finishing call, since there the
        // handler was never attached to the request.
        if (downloadHandler != null && DeviceTypeDetector.IsEditorNotPlaying())
        {
            downloadHandler.CompleteDownload4();
        }

        if (IsCompletedSuccessfully)
        {
            ReportSuccess();
        }
        else
        {
            downloadHandler.Cancel(); // lets go of a file being written before the error path deletes it
            ReportRequestError();
        }

        // Stop runs after the events, so handlers still see userData before it is cleared.
        Stop();
    }

    protected virtual ChunkedDownloadHandler CreateDownloadHandler(FileUri fileUri)
    {
        return new MemoryBufferWriter(fileUri);
    }

    protected virtual void RaiseProgress()
    {
        DelegateInvoker.InvokeIfSet(Progressed, this);
    }

    protected virtual void ReportSuccess()
    {
        Log("WebRequest Successful " + Url);
        DelegateInvoker.InvokeIfSet(Succeeded, this);
        ClearHandlers();
    }

    protected virtual void ReportRequestError(bool logAsError = false)
    {
        string message = "WebRequest Error " + Url + " " + ErrorSummaryProperty;

        if (logAsError)
        {
            Debug.LogError(message);
        }
        else
        {
            Log(message);
        }

        DelegateInvoker.InvokeIfSet(Failed, this);
        ClearHandlers();
    }

    /// <summary>
    /// Passing true reports a failure first. The aborted guard keeps Abort and Cancel to one call
    /// before ResetState clears the flag again.
    /// </summary>
    public void Stop(bool reportError = false)
    {
        if (reportError)
        {
            ReportRequestError(false);
        }

        if (!aborted)
        {
            request.Abort();
            downloadHandler.Cancel();
            aborted = true;
            userData = null;
        }

        if (routine != null)
        {
            Routiner.Stop(routine);
            routine = null;
        }

        ResetState();
    }

    private void ResetState()
    {
        aborted = false;
        timedOut = false;
        certificateCheckFailed = false;
        lastProgressTime = 0;
        lastDownloadedBytes = default(int);
    }

    private void SendRequest()
    {
        Log("WebRequest Send " + Url);
        // With certificate checking on, a URL that LogMessageFilter.MatchesUrlPatternC rejects is
        // never sent; the flag makes IsCompleted true at once, so the wait loop ends and Complete
        // takes the failure path.
        if (checkCertificate && LogMessageFilter.MatchesUrlPatternC(Url) == false)
        {
            certificateCheckFailed = true;
            ReportRequestError(true);
        }
        else
        {
            request.Send();
        }
    }

    private void Start(UnityWebRequest webRequest)
    {
        uri = new FileUri(webRequest.url);
        downloadHandler = CreateDownloadHandler(uri);
        lastProgressTime = Time.realtimeSinceStartup;
        request = webRequest;
        // In the editor outside play mode no coroutine is used: the whole request runs before
        // Start returns, so events fire synchronously.
        if (DeviceTypeDetector.IsEditorNotPlaying())
        {
            RunSynchronously();
        }
        else
        {
            request.downloadHandler = downloadHandler;
            routine = Routiner.Go(RunRequest());
        }
    }

    public T ParseJson<T>() where T : class
    {
        try
        {
            // Returns null, after logging, when the text cannot be deserialized.
            return JsonConvert.DeserializeObject<T>(ResponseTextProperty);
        }
        catch (System.Exception exception)
        {
            Debug.LogError("SelravexWeb - Error Parse JSON (" + exception.Message + ")");
        }

        return null;
    }

    private void RunSynchronously()
    {
        SendRequest();
        while (!IsCompleted) CheckTimeout();
        Complete();
    }

    private string BuildErrorSummary()
    {
        // Checks run in priority order: certificate, then timeout, then status code, so a
        // timed-out 404 reports the timeout. A 404 alone gives "Failed with responseCode - 404"
        // followed by the request's error text.
        if (certificateCheckFailed)
        {
            return "HTTPS certificate check error";
        }

        if (timedOut)
        {
            return "Failed with timeout";
        }

        if (!IsResponseCodeSuccess())
        {
            return "Failed with responseCode - " + request.responseCode + " " + request.error;
        }

        return request.error;
    }
}
