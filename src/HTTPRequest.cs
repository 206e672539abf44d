using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;
using Org.BouncyCastle.Crypto.Tls;
using System.Security.Cryptography.X509Certificates;

public sealed class HTTPRequest : IEnumerator<HTTPRequest>
{
    internal static readonly byte[] CrLf = new byte[] { 13, 10 };

    internal static readonly string[] MethodNames = new string[]
    {
        RequestFlags.Get.ToString().ToUpper(),
        RequestFlags.Head.ToString().ToUpper(),
        RequestFlags.Post.ToString().ToUpper(),
        RequestFlags.Put.ToString().ToUpper(),
        RequestFlags.Delete.ToString().ToUpper(),
        RequestFlags.Patch.ToString().ToUpper()
    };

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

    public HTTPRequest(Uri uri, RequestFlags method) : this(uri, method, HttpManager.KeepAliveEnabled, HttpManager.Http2Enabled || method != RequestFlags.Get, null) {}
    public HTTPRequest(Uri uri, RequestFlags method, RequestCallback callback) : this(uri, method, HttpManager.KeepAliveEnabled, HttpManager.Http2Enabled || method != RequestFlags.Get, callback) {}
    public HTTPRequest(Uri uri, RequestFlags method, bool isKeepAlive, RequestCallback callback) : this(uri, method, isKeepAlive, HttpManager.Http2Enabled || method != RequestFlags.Get, callback) {}

    public HTTPRequest(Uri uri, bool isKeepAlive, bool disableCache, RequestCallback callback) : this(uri, RequestFlags.Get, isKeepAlive, disableCache, callback) {}
    
    public HTTPRequest(Uri uri, bool isKeepAlive, RequestCallback callback) : this(uri, RequestFlags.Get, isKeepAlive, HttpManager.Http2Enabled, callback) {}

    public HTTPRequest(Uri uri, RequestCallback callback) : this(uri, RequestFlags.Get, HttpManager.KeepAliveEnabled, HttpManager.Http2Enabled, callback) {}
    
    public HTTPRequest(Uri uri) : this(uri, RequestFlags.Get, HttpManager.KeepAliveEnabled, HttpManager.Http2Enabled, null) {}
    public HTTPRequest(Uri uri, RequestFlags method, bool isKeepAlive, bool disableCache, RequestCallback callback)
    {
        this.BaseUri = uri;
        this.Method = method; 
        this.IsKeepAlive = isKeepAlive; 
        this.DisableCache = disableCache;
        this.Callback = callback;
        this.StreamFragmentSize = 4096; 
        this.IsPost = (method == RequestFlags.Post); 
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
            if (value < 1) throw new ArgumentException("StreamFragmentSize must be at least 1.");
            streamFragmentSize = value;
        }
    }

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
