/*
 * Holds one HTTP/1.1 request and writes it onto a stream: target and method, headers, cookies,
 * form fields or an upload body, plus per-request settings copied from HttpManager at
 * construction. A caller configures the request, then submits it through HttpManager.SendRequest,
 * and SendRequest(Stream) serializes it. Serialization first fills in missing default headers,
 * then Authorization, Proxy-Authorization and Cookie values. It then picks the body from RawBody,
 * UploadStream or the form built by EnsureUnityForm, and writes the head, then the body, using
 * chunked encoding when the length is unknown. The request enumerates itself so it can be yielded
 * from a coroutine until State reaches Finished. Abort takes HttpManager.syncRoot and either
 * unqueues the request or finishes its connection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;
using Org.BouncyCastle.Crypto.Tls;
using System.Security.Cryptography.X509Certificates;

public sealed class HTTPRequest : IEnumerator<HTTPRequest>
{
    /// <summary>
    /// Carriage return and line feed; SendRequest writes it after each chunk-size line and after
    /// each chunk's data.
    /// </summary>
    internal static readonly byte[] CrLf = new byte[] { 13, 10 };

    /// <summary>
    /// Upper-cased enum names in the fixed order Get, Head, Post, Put, Delete, Patch, so an index
    /// into this array depends on that order.
    /// </summary>
    internal static readonly string[] MethodNames = new string[]
    {
        RequestFlags.Get.ToString().ToUpper(),
        RequestFlags.Head.ToString().ToUpper(),
        RequestFlags.Post.ToString().ToUpper(),
        RequestFlags.Put.ToString().ToUpper(),
        RequestFlags.Delete.ToString().ToUpper(),
        RequestFlags.Patch.ToString().ToUpper()
    };

    /// <summary>
    /// Lower bound for the upload read buffer: SendRequest allocates Math.Max(StreamFragmentSize,
    /// DefaultBufferSize) bytes, so the default fragment size of 4096 gives a 4096-byte buffer.
    /// </summary>
    public static int DefaultBufferSize = 1024;

    public RequestListener Listener;
    public HTTPStatusHandler FormMode;
	public RequestCallback UpgradeCallback;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] private System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> headers;
    private List<Cookie> cookies;
    private FormContent formFields;
    private FormContent formImpl;
    private bool isKeepAlive;
    private bool disableCache;
    private int streamFragmentSize;
    private bool useStreaming;

    private RedirectDelegate onBeforeRedirect;

    /// <summary>
    /// Constructors without a disableCache argument pass Http2Enabled || method != Get as
    /// disableCache. For example, a Post request starts with DisableCache true whatever
    /// Http2Enabled is, while a Get request follows Http2Enabled.
    /// </summary>
    public HTTPRequest(Uri uri, RequestFlags method) : this(uri, method, HttpManager.KeepAliveEnabled, HttpManager.Http2Enabled || method != RequestFlags.Get, null) {}
    public HTTPRequest(Uri uri, RequestFlags method, RequestCallback callback) : this(uri, method, HttpManager.KeepAliveEnabled, HttpManager.Http2Enabled || method != RequestFlags.Get, callback) {}
    public HTTPRequest(Uri uri, RequestFlags method, bool isKeepAlive, RequestCallback callback) : this(uri, method, isKeepAlive, HttpManager.Http2Enabled || method != RequestFlags.Get, callback) {}

    /// <summary>
    /// These overloads always use the Get method. Only the one taking an explicit disableCache lets
    /// the caller choose that flag directly.
    /// </summary>
    public HTTPRequest(Uri uri, bool isKeepAlive, bool disableCache, RequestCallback callback) : this(uri, RequestFlags.Get, isKeepAlive, disableCache, callback) {}
    
    public HTTPRequest(Uri uri, bool isKeepAlive, RequestCallback callback) : this(uri, RequestFlags.Get, isKeepAlive, HttpManager.Http2Enabled, callback) {}

    public HTTPRequest(Uri uri, RequestCallback callback) : this(uri, RequestFlags.Get, HttpManager.KeepAliveEnabled, HttpManager.Http2Enabled, callback) {}
    
    public HTTPRequest(Uri uri) : this(uri, RequestFlags.Get, HttpManager.KeepAliveEnabled, HttpManager.Http2Enabled, null) {}
    /// <summary>
    /// All other constructors funnel here. Every default read from HttpManager is copied once, so
    /// later changes to the global settings do not affect an existing request.
    /// </summary>
    public HTTPRequest(Uri uri, RequestFlags method, bool isKeepAlive, bool disableCache, RequestCallback callback)
    {
        this.BaseUri = uri;
        this.Method = method; 
        this.IsKeepAlive = isKeepAlive; 
        this.DisableCache = disableCache;
        this.Callback = callback;
        // Assigned through the property, so it passes the minimum-of-1 check in the
        // StreamFragmentSize setter.
        this.StreamFragmentSize = 4096; 
        // IsPost is derived only here; setting Method afterwards does not update it.
        this.IsPost = (method == RequestFlags.Post); 
        // Int32.MaxValue leaves the redirect count without any practical cap until a caller lowers
        // it.
        this.MaxRedirects = Int32.MaxValue; 
        this.RedirectCount = 0; 
        this.UseCookieJar = HttpManager.PipeliningEnabled; 
        this.Attempts = this.ProgressOffset = 0; 
        this.IsCompleted = false; 
        this.State = RequestState.Initial;
        this.ConnectTimeout = HttpManager.ConnectTimeout; 
        this.Timeout = HttpManager.ResponseTimeout; 
        this.ReuseConnection = false; 
        this.Proxy = HttpManager.ProxySettings; 
        this.ChunkedUpload = true; 
        this.DisposeUploadStream = true; 
        this.CertificateVerifier = HttpManager.CertificateVerifier; 
        this.UseCookies = HttpManager.DebugEnabled; 
    }


    public Uri BaseUri { get; private set; }

    /// <summary>
    /// Once IsRedirected is set, SendRequest addresses RedirectUri, so Host, the request line,
    /// cookies and authorization all follow the redirect target rather than BaseUri.
    /// </summary>
    public Uri TargetUri
    {
    get
    {
        return IsRedirected ? RedirectUri : BaseUri;
    }
    }

    public RequestFlags Method { get; set; } 

    public byte[] RawBody { get; set; }

	public System.IO.Stream UploadStream { get; set; }

    public bool DisposeUploadStream { get; set; }

    public bool ChunkedUpload { get; set; }

    public RequestCallback Callback { get; set; }

    public bool IsPost { get; set; }

    public bool IsRedirected { get; internal set; }

    public Uri RedirectUri { get; internal set; }

    public HttpResponse Response {get; internal set;}
    
    public HttpResponse FinalResponse {get; internal set;}

    public System.Exception RequestException { get; internal set; } 

    public object UserData { get; set; }

    public Notice Authentication { get; set; }

    public ConnectionConfig Proxy { get; set; } 

    public bool HasProxy
    {
        get
        {
            return Proxy != null;
        }
    }

    public int MaxRedirects { get; set; } 

    public int RedirectCount { get; internal set; } 

    public bool UseCookies { get; set; }

    public bool UseCookieJar { get; set; }

    /// <summary>
    /// Created lazily, so reading Cookies never yields null unless null was assigned. SendRequest
    /// reads the field directly, so an untouched list costs nothing.
    /// </summary>
    public List<Cookie> Cookies
    {
        get
        {
            if (cookies == null)
                cookies = new List<Cookie>();
            return cookies;
        }
        set
        {
            cookies = value;
        }
    }

    public FormUsage FormUsage { get; set; }

    public RequestState State { get; internal set; }

    public TimeSpan ConnectTimeout { get; set; } 

    public TimeSpan Timeout { get; set; } 

    public bool ReuseConnection { get; set; }

    public int RetryCount { get; set; }

    public Org.BouncyCastle.Crypto.Tls.ICertificateVerifyer CertificateVerifier { get; set; }

    public CacheEntry ProtocolVersion { get; set; }

    internal int Attempts { get; set; } 

    internal int ProgressOffset { get; set; }

    internal bool IsCompleted { get; set; } 

    internal long TotalBytes { get; private set; }

    internal long BytesSent { get; private set; }

    internal bool HasSentData { get; set; } 

    public object Self
    {
        get { return this; }
    }

    private Dictionary<string, List<string>> Headers
    {
        get
        {
            return headers;
        }
        set
        {
            headers = value;
        }
    }
    
    /// <summary>
    /// IsKeepAlive, DisableCache, UseStreaming and StreamFragmentSize all reject changes while
    /// State is Processing by throwing NotSupportedException.
    /// </summary>
    public bool IsKeepAlive 
    {
        get
        {
            return isKeepAlive;
        }
        set
        {
            if (State == RequestState.Processing) throw new NotSupportedException("Changing the IsKeepAlive property while processing the request is not supported.");
            isKeepAlive = value;
        }
    }

    public bool DisableCache
    {
        get
        {
            return disableCache;
        }
        set
        {
            if (State == RequestState.Processing)
            {
                throw new NotSupportedException("Changing the DisableCache property while processing the request is not supported.");
            }
            disableCache = value;
        }
    }

    public bool UseStreaming
    {
        get
        {
            return useStreaming;
        }
        set
        {
            if (State == RequestState.Processing)
            {
                throw new NotSupportedException("Changing the UseStreaming property while processing the request is not supported.");
            }
            useStreaming = value;
        }
    }
    
    public int StreamFragmentSize
    {
        get
        {
            return streamFragmentSize;
        }
        set
        {
            if (State == RequestState.Processing) throw new NotSupportedException("Changing the StreamFragmentSize property while processing the request is not supported.");
            // A value of 0 or less throws, so the upload buffer size in SendRequest is always
            // positive.
            if (value < 1) throw new ArgumentException("StreamFragmentSize must be at least 1.");
            streamFragmentSize = value;
        }
    }

    /// <summary>
    /// Gives -1 when there is no stream, when ChunkedUpload is false, or when the stream's Length
    /// throws, as non-seekable streams do. SendRequest treats -1 as unknown length and switches to
    /// chunked transfer encoding.
    /// </summary>
    internal long UploadLength
    {
        get
        {
            if (this.UploadStream == null || !this.ChunkedUpload)
                return -1;

            try
            {
                return this.UploadStream.Length;
            }
            catch
            {
                return -1;
            }
        }
    }
    
    /// <summary>When set, a failed request is not sent again, and a bad status line throws (the same flag).</summary>
    public bool DisableRetry { get; set; }

    internal bool ThrowOnError { get { return DisableRetry; } }

    public Uri CurrentUri { get { return TargetUri; } }

    public ConnectionConfig ProxySettings { get { return Proxy; } set { Proxy = value; } }

    public void SetDisableCache(bool value)
    {
        DisableCache = value;
    }

    public void SetDisableCacheChecked(bool value)
    {
        DisableCache = value;
    }

    #region Headers and form

    /// <summary>
    /// Keys compare with OrdinalIgnoreCase, so "host" and "Host" share one list. Each value in a
    /// list becomes a separate header line in SendRequest.
    /// </summary>
    public void AddHeader(string name, string value)
    {
        if (Headers == null)
            Headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        List<string> values;
        if (!Headers.TryGetValue(name, out values))
            Headers.Add(name, values = new List<string>(1));

        values.Add(value);
    }

    /// <summary>
    /// Removes every existing value for the name first, so the header ends with exactly one value.
    /// </summary>
    public void SetHeader(string name, string value)
    {
        RemoveHeaderKey(name);
        AddHeader(name, value);
    }

    public bool HasHeader(string name)
    {
        return Headers != null && Headers.ContainsKey(name);
    }

    public bool RemoveHeaderKey(string name)
    {
        return Headers != null && Headers.Remove(name);
    }

    /// <summary>
    /// Fields collect in formFields only; SendRequest reads formImpl, so they reach the body only
    /// after EnsureUnityForm has copied them across.
    /// </summary>
    public void AddField(string fieldName, string value)
    {
        if (formFields == null)
            formFields = new FormContent();
        formFields.AddPlainTextPart(fieldName, value);
    }

    public void AddBinaryData(string fieldName, byte[] content, string fileName, string mimeType)
    {
        if (formFields == null)
            formFields = new FormContent();
        formFields.AddFilePart(fieldName, content, fileName, mimeType);
    }

    /// <summary>Chooses how the form fields are sent: multipart when asked, or when they hold binary data or long values.</summary>
    internal void EnsureUnityForm()
    {
        // With no fields, or an empty form, any earlier formImpl is left unchanged.
        if (formFields == null || formFields.IsEmpty)
            return;

        bool multipart = FormUsage == FormUsage.Multipart || (FormUsage == FormUsage.Automatic && (formFields.IsSealed || formFields.IsLarge));
        // An existing formImpl is kept when its kind already matches. For example, with FormUsage
        // Automatic and fields that are neither sealed nor large, multipart is false and a
        // UrlEncodedFormContent is used. Each call copies the current fields again through
        // CloneFrom.
        if (formImpl == null || (formImpl is PacketSerializer) != multipart)
            formImpl = multipart ? (FormContent)new PacketSerializer() : new UrlEncodedFormContent();
        formImpl.CloneFrom(formFields);
    }

    #endregion

    #region Sending

    /// <summary>True when the connection reaches the target through a CONNECT tunnel of the proxy.</summary>
    private bool IsTunnelled
    {
        // True when there is a proxy and either Proxy.KeepAlive is false, or the target has a
        // secure scheme and Proxy.AllowRedirect is true. A secure target through a proxy with both
        // flags true is therefore tunnelled.
        get { return HasProxy && (!Proxy.KeepAlive || (ResponseFactory.IsSecureScheme(TargetUri) && Proxy.AllowRedirect)); }
    }

    /// <summary>
    /// Basic credentials are encoded locally as UTF-8 "Title:Detail" in Base64. Other kinds go to
    /// the handler registered for the uri. With no handler the result is null, and both callers
    /// then skip the header.
    /// </summary>
    private string GetAuthorization(Notice credentials, Uri uri)
    {
        if (credentials.Kind == AuthenticationType.Basic)
            return "Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(credentials.Title + ":" + credentials.Detail));

        AuthenticationHandler handler = AuthenticationHandlerRegistry.Find(uri);
        return handler != null ? handler.GetAuthorizationHeader(this, credentials) : null;
    }

    /// <summary>Writes the whole request (request line, headers, body) to the stream.</summary>
    internal void SendRequest(Stream stream)
    {
        // Through a non-tunnelled proxy with UseCache set, the request line carries the absolute
        // URI up to and including the query; otherwise it carries only the escaped path and query,
        // such as "/a?b=1".
        bool absoluteForm = HasProxy && Proxy.UseCache && !IsTunnelled;
        string target = absoluteForm ? TargetUri.GetLeftPart(UriPartial.Query) : TargetUri.GetComponents(UriComponents.PathAndQuery, UriFormat.UriEscaped);

        // Defaults are added only when absent, so headers the caller set win. This block also
        // guarantees Headers is non-null before the loop that writes the head.
        if (!HasHeader("Host"))
            SetHeader("Host", TargetUri.Authority);
        if (!HasHeader("Accept-Encoding"))
            SetHeader("Accept-Encoding", "gzip, identity");
        if (!HasHeader("Connection"))
            SetHeader("Connection", IsKeepAlive ? "Keep-Alive" : "Close");
        if (!HasHeader("User-Agent"))
            SetHeader("User-Agent", "UnityPlayer");

        if (Authentication != null && !HasHeader("Authorization"))
        {
            string value = GetAuthorization(Authentication, TargetUri);
            if (!string.IsNullOrEmpty(value))
                SetHeader("Authorization", value);
        }

        // Proxy credentials go only into non-tunnelled requests, since here the proxy itself reads
        // the request head.
        if (HasProxy && !IsTunnelled && Proxy.Handler != null && !HasHeader("Proxy-Authorization"))
        {
            string value = GetAuthorization(Proxy.Handler, Proxy.Address);
            if (!string.IsNullOrEmpty(value))
                SetHeader("Proxy-Authorization", value);
        }

        // Cookies from the jar come first, then this request's own list, joined with "; ". Each
        // sent cookie gets its LastAccess set to now. Without UseCookieJar no Cookie header is
        // built, not even from Cookies.
        if (UseCookieJar)
        {
            List<Cookie> jar = CookieJar.GetCookies(TargetUri);
            List<Cookie> all = jar == null ? new List<Cookie>() : new List<Cookie>(jar);
            if (cookies != null)
                all.AddRange(cookies);
            if (all.Count > 0)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                for (int i = 0; i < all.Count; ++i)
                {
                    if (i > 0)
                        sb.Append("; ");
                    sb.Append(all[i].ToString());
                    all[i].LastAccess = DateTime.UtcNow;
                }
                SetHeader("Cookie", sb.ToString());
            }
        }

        // Body priority is RawBody, then UploadStream, then the prepared form. The form is
        // serialized only when both of the others are null.
        byte[] body = RawBody;
        if (body == null && UploadStream == null && formImpl != null)
        {
            formImpl.LogContentTypeHeader(this);
            body = formImpl.ReadBytes();
        }

        // An in-memory body always gets Content-Length. A stream with length 10 sends
        // "Content-Length: 10", while a length of -1 sends "Transfer-Encoding: chunked".
        long uploadLength = UploadStream != null ? UploadLength : -1;
        if (body != null)
            SetHeader("Content-Length", body.Length.ToString());
        else if (UploadStream != null)
        {
            if (uploadLength == -1)
                SetHeader("Transfer-Encoding", "chunked");
            else
                SetHeader("Content-Length", uploadLength.ToString());
        }

        // The head is assembled in memory and written in one call. GetBuffer can be longer than
        // the data, so only head.Length bytes are written.
        using (MemoryStream head = new MemoryStream())
        {
            head.WriteLine(string.Format("{0} {1} HTTP/1.1", Method.ToString().ToUpper(), target));
            foreach (KeyValuePair<string, List<string>> header in Headers)
                foreach (string value in header.Value)
                    head.WriteLine(header.Key + ": " + value);
            head.WriteNewLine();
            stream.Write(head.GetBuffer(), 0, (int)head.Length);
        }

        if (body != null)
        {
            TotalBytes = body.Length;
            stream.Write(body, 0, body.Length);
            BytesSent = body.Length;
            HasSentData = true;
        }
        else if (UploadStream != null)
        {
            // TotalBytes is -1 when chunked, so progress has no known total in that case.
            TotalBytes = uploadLength;
            BytesSent = 0;
            byte[] buffer = new byte[Math.Max(StreamFragmentSize, DefaultBufferSize)];
            int count;
            while ((count = UploadStream.Read(buffer, 0, buffer.Length)) > 0)
            {
                if (uploadLength == -1)
                {
                    // Chunk size is written in hex, so a full 4096-byte read produces "1000"
                    // followed by CRLF.
                    byte[] size = TextExtensions.StringToAsciiBytes(count.ToString("X"));
                    stream.Write(size, 0, size.Length);
                    stream.Write(CrLf, 0, CrLf.Length);
                }
                stream.Write(buffer, 0, count);
                if (uploadLength == -1)
                    stream.Write(CrLf, 0, CrLf.Length);
                // Flushing after each chunk sends data as it is read, and BytesSent then tracks
                // what has been written so far.
                stream.Flush();

                BytesSent += count;
                HasSentData = true;
            }

            if (uploadLength == -1)
            {
                // A zero-length chunk followed by an empty trailer ends the chunked body.
                byte[] end = TextExtensions.StringToAsciiBytes("0\r\n\r\n");
                stream.Write(end, 0, end.Length);
            }

            // After disposal UploadStream is null, so a second call to SendRequest finds no stream
            // and sends no stream body.
            if (DisposeUploadStream)
            {
                UploadStream.Dispose();
                UploadStream = null;
            }
        }

        stream.Flush();
    }

    /// <summary>Sends the request through HttpManager.</summary>
    public HTTPRequest SubmitRequest()
    {
        return HttpManager.SendRequest(this);
    }

    public HTTPRequest Dispatch()
    {
        return HttpManager.SendRequest(this);
    }

    /// <summary>Aborts the request: a queued one ends at once, one in flight when its connection closes.</summary>
    public void Abort()
    {
        // Locks HttpManager.syncRoot so the state check and the connection lookup see one
        // consistent view. Finished and any later RequestState values count as done, so the check
        // relies on the enum's order.
        lock (HttpManager.syncRoot)
        {
            if (State >= RequestState.Finished)
                return;

            HttpConnection connection = HttpManager.GetConnectionOfRequest(this);
            // With no connection the request is only queued: it is removed from the queue, marked
            // Aborted, and its callback runs synchronously while the lock is still held.
            if (connection == null)
            {
                HttpManager.RemoveQueuedRequest(this);
                State = RequestState.Aborted;
                InvokeCallback();
            }
            else
            {
                // In flight, the response is aborted first and then the connection finishes with
                // AbortRequested; the callback is left to that path.
                if (Response != null)
                    Response.Abort();
                connection.SetStateAndFinish(AbortReason.AbortRequested);
            }
        }
    }

    /// <summary>
    /// Passes the current Response, which is null if the request ended before any response was
    /// assigned.
    /// </summary>
    internal void InvokeCallback()
    {
        if (Callback != null)
            Callback(this, Response);
    }

    internal void InvokeUpgradeCallback()
    {
        if (UpgradeCallback != null)
            UpgradeCallback(this, Response);
    }

    /// <summary>
    /// Only streamed responses are disposed here; otherwise Response stays readable after
    /// completion.
    /// </summary>
    internal void ForwardFinish()
    {
        if (UseStreaming && Response != null)
            Response.Dispose();
    }

    #endregion

    #region IEnumerator

    public HTTPRequest Current { get { return this; } }

    object IEnumerator.Current { get { return this; } }

    /// <summary>
    /// Returns true while State is below Finished, so a coroutine yielding this request keeps
    /// waiting until it finishes, aborts or fails. Reset always throws.
    /// </summary>
    public bool MoveNext()
    {
        return State < RequestState.Finished;
    }

    public void Reset()
    {
        throw new NotImplementedException();
    }

    public void Dispose()
    {
    }

    #endregion

    #region Callbacks

    public event Func<HTTPRequest, X509Certificate, X509Chain, bool> CertificateValidator;

    public event RedirectDelegate BeforeRedirect
    {
        add { onBeforeRedirect += value; }
        remove { onBeforeRedirect -= value; }
    }

    #endregion

    public void AddCertificateValidator(Func<HTTPRequest, X509Certificate, X509Chain, bool> validator)
    {
        CertificateValidator += validator;
    }

    public void RemoveCertificateValidator(Func<HTTPRequest, X509Certificate, X509Chain, bool> validator)
    {
        CertificateValidator -= validator;
    }

    public void RemoveBeforeRedirect(RedirectDelegate handler)
    {
        onBeforeRedirect -= handler;
    }

    public void UnregisterBeforeRedirect(RedirectDelegate handler)
    {
        onBeforeRedirect -= handler;
    }

    /// <summary>
    /// This and InvokeRedirectHandler call the same onBeforeRedirect chain with the same Response
    /// value. They differ only when no handler is registered: this one returns true, that one
    /// false. With several handlers, only the last one's result is returned.
    /// </summary>
    internal bool InvokeBeforeRedirect(Uri redirectUri)
    {
        if (onBeforeRedirect != null)
            return onBeforeRedirect(this, Response, redirectUri);
        return true;
    }

    internal bool InvokeRedirectHandler(Uri redirectUri)
    {
        if (onBeforeRedirect != null)
            return onBeforeRedirect(this, GetResponse(), redirectUri);
        return false;
    }

    /// <summary>
    /// ValidateCertificate returns false and ValidateCertificateDefault returns true when no
    /// validator is registered. Otherwise both return the result of the last subscribed validator.
    /// </summary>
    internal bool ValidateCertificate(X509Certificate certificate, X509Chain chain)
    {
        if (CertificateValidator != null)
            return CertificateValidator(this, certificate, chain);
        return false;
    }

    internal bool ValidateCertificateDefault(X509Certificate certificate, X509Chain chain)
    {
        if (CertificateValidator != null)
            return CertificateValidator(this, certificate, chain);
        return true;
    }

    public RequestState GetState() {
        return State;
    }

    /// <summary>
    /// Compares against ConnectionTimedOut in the enum's order, so every state declared before it
    /// counts as active.
    /// </summary>
    public bool IsStateActive()
    {
        return GetState() < RequestState.ConnectionTimedOut;
    }

    public bool IsUninitialized()
    {
        return GetState() < RequestState.Initial;
    }

    public bool IsNotStarted()
    {
        // True only for states ordered before Queued, meaning the request has not been handed to
        // the queue yet.
        return State < RequestState.Queued;
    }

    public Uri GetUri()
    {
        return BaseUri;
    }

    public Uri GetBaseUri()
    {
        return BaseUri;
    }

    public bool CheckRedirected()
    {
        return IsRedirected;
    }

    internal void SetIsRedirected(bool value)
    {
        IsRedirected = value;
    }

    public Uri ReadRedirectUri()
    {
        return RedirectUri;
    }

    internal void SetRedirectUri(Uri value)
    {
        RedirectUri = value;
    }

    public void SetMethod(RequestFlags value)
    {
        Method = value;
    }

    public byte[] GetRawBody()
    {
        return RawBody;
    }

    public System.IO.Stream GetUploadStream()
    {
        return this.UploadStream;
    }

    public System.IO.Stream GetUploadStreamRef()
    {
        return this.UploadStream;
    }

    public void SetUploadStream(System.IO.Stream value)
    {
        UploadStream = value;
    }

    /// <summary>
    /// Reports the DisposeUploadStream flag, that is, whether SendRequest will dispose the stream,
    /// not whether it has already been disposed.
    /// </summary>
    public bool IsUploadDisposed()
    {
        return DisposeUploadStream;
    }

    public bool IsChunked()
    {
        return ChunkedUpload;
    }

    public bool IsPostMethod()
    {
        return IsPost;
    }

    public void SetPostMethod(bool value)
    {
        IsPost = value;
    }

    public RequestCallback GetCallback()
    {
        return Callback;
    }

    public RequestCallback GetCallbackRef()
    {
        return Callback;
    }

    public void SetCallback(RequestCallback value)
    {
        Callback = value;
    }

    public void ApplyCallback(RequestCallback value)
    {
        Callback = value;
    }

    public HttpResponse GetResponse()
    {
        return Response;
    }

    public HttpResponse GetResponseRef()
    {
        return Response;
    }

    internal void SetResponse(HttpResponse value)
    {
        Response = value;
    }

    /// <summary>
    /// Same effect as SetResponse: both replace Response, which InvokeCallback and the redirect
    /// handlers then pass on.
    /// </summary>
    internal void AssignResponse(HttpResponse value)
    {
        Response = value;
    }

    public HttpResponse GetFinalResponse()
    {
        return FinalResponse;
    }

    public HttpResponse ReadFinalResponse()
    {
        return FinalResponse;
    }

    internal void SetException(Exception value)
    {
        RequestException = value;
    }

    public object GetUserData()
    {
        return UserData;
    }

    public void SetUserData(object value)
    {
        UserData = value;
    }

    public void AssignUserData(object value)
    {
        UserData = value;
    }

    public CGBLBHKIBFGPlaceholderGuard GetProxyGuard;
}

/// <summary>Type of the GetProxyGuard field; it holds nothing.</summary>
public sealed class CGBLBHKIBFGPlaceholderGuard
{
}
