using System;
using System.Collections.Generic;

/// <summary>
/// Static class for managing connections.
/// </summary>
public static class HttpManager
{
    /// <summary>
    /// Maximum connections count that the plugin will keep for a single host. Its default value is 4.
    /// Even if the server supports more connections plugin will use this value as the maximum.
    /// </summary>
    public static byte MaxConnectionsPerServer
    {
        get { return maxConnectionsPerServer; }
        set
        {
            if (value <= 0)
                throw new ArgumentOutOfRangeException("MaxConnectionPerServer must be greater than 0!");

            maxConnectionsPerServer = value;
        }
    }
    private static byte maxConnectionsPerServer;

    /// <summary>
    /// Whether connections are kept alive between requests. The default value is true.
    /// </summary>
    public static bool KeepAliveEnabled { get; set; }

    public static bool Http2Enabled { get; set; }

    /// <summary>
    /// The default value is 30 seconds.
    /// </summary>
    public static TimeSpan ConnectionTimeout { get; set; }

    /// <summary>
    /// The default value is true.
    /// </summary>
    public static bool PipeliningEnabled { get; set; }

    /// <summary>
    /// Its default value is 10485760 bytes (10 MB).
    /// </summary>
    public static uint CacheSize { get; set; }

    /// <summary>
    /// The default value is false.
    /// </summary>
    public static bool CacheEnabled { get; set; }

    /// <summary>
    /// The default value is 20 seconds.
    /// </summary>
    public static TimeSpan ConnectTimeout { get; set; }

    /// <summary>
    /// The default value is 60 seconds.
    /// </summary>
    public static TimeSpan ResponseTimeout { get; set; }

    /// <summary>
    /// This function will be called to get the root folder of the cache. If its null, the default Application.persistentDataPath folder will be used.
    /// </summary>
    public static Func<string> CacheFolderProvider { get; set; }

    public static ConnectionConfig ProxySettings { get; set; }

    public static ElapsedNotifier Cookies
    {
        get
        {
            if (cookies == null)
                cookies = new ElapsedNotifier();

            return cookies;
        }
    }
    private static ElapsedNotifier cookies;

    /// <summary>
    /// Global logger implementation.
    /// </summary>
    public static Logger2 ActiveLogger
    {
        get
        {
            if (logger == null)
            {
                logger = new AppLogger();
                logger.MinimumLevel = LogLevel.None;
            }

            return logger;
        }

        set { logger = value; }
    }
    private static Logger2 logger;

    public static Org.BouncyCastle.Crypto.Tls.ICertificateVerifyer CertificateVerifier { get; set; }

    public static bool DebugEnabled { get; set; }

    internal static int MaxRedirects { get; set; }

    private static Dictionary<string, List<HttpConnection>> Connections = new Dictionary<string, List<HttpConnection>>();
    private static List<HttpConnection> ActiveConnections = new List<HttpConnection>();
    private static List<HttpConnection> FreeConnections = new List<HttpConnection>();
    private static List<HttpConnection> RecycledConnections = new List<HttpConnection>();
    private static List<HTTPRequest> RequestQueue = new List<HTTPRequest>();
    private static bool InSetup;

    internal static object syncRoot = new object();

    /// <summary>
    /// Static constructor.
    /// </summary>
    static HttpManager()
    {
        MaxConnectionsPerServer = 4;

        KeepAliveEnabled = true;

        MaxRedirects = 255;

        ConnectionTimeout = TimeSpan.FromSeconds(30);

        PipeliningEnabled = true;

        CacheSize = 10 * 1024 * 1024;

        CacheEnabled = false;

        ConnectTimeout = TimeSpan.FromSeconds(20);

        ResponseTimeout = TimeSpan.FromSeconds(60);

        logger = new AppLogger();

        CertificateVerifier = null;

        DebugEnabled = false;
    }

    /// <summary>
    /// Will setup all internal participants.
    /// </summary>
    public static void Setup()
    {
        BestHTTP.HTTPUpdateDelegator.CheckInstance();
        CacheConfig.CheckSetup();
        CookieJar.InitializePaths();
    }

    #region Request Sending

    /// <summary>
    /// Sends out a HTTPRequest with the default parameters.
    /// </summary>
    public static HTTPRequest SendRequest(string url, RequestCallback callback)
    {
        return SendRequest(new HTTPRequest(new Uri(url), RequestFlags.Get, callback));
    }

    /// <summary>
    /// Sends out a HTTPRequest with the specified request method.
    /// </summary>
    public static HTTPRequest SendRequest(string url, RequestFlags methodType, RequestCallback callback)
    {
        return SendRequest(new HTTPRequest(new Uri(url), methodType, callback));
    }

    public static HTTPRequest SendRequest(string url, RequestFlags methodType, bool isKeepAlive, RequestCallback callback)
    {
        return SendRequest(new HTTPRequest(new Uri(url), methodType, isKeepAlive, callback));
    }

    public static HTTPRequest SendRequest(string url, RequestFlags methodType, bool isKeepAlive, bool disableCache, RequestCallback callback)
    {
        return SendRequest(new HTTPRequest(new Uri(url), methodType, isKeepAlive, disableCache, callback));
    }

    /// <summary>
    /// Sends out a HTTPRequest.
    /// </summary>
    public static HTTPRequest SendRequest(HTTPRequest request)
    {
        lock (syncRoot)
        {
            Setup();

            if (InSetup)
            {
                request.State = RequestState.Queued;
                RequestQueue.Add(request);
            }
            else
                SendRequestImpl(request);

            return request;
        }
    }

    #endregion

    public static Statistics GetStatistics(StatisticsFlags queryFlags)
    {
        Statistics stat = new Statistics();
        stat.QueryFlags = queryFlags;

        if ((queryFlags & StatisticsFlags.Connections) != 0)
        {
            int connections = 0;
            foreach (KeyValuePair<string, List<HttpConnection>> conn in Connections)
            {
                if (conn.Value != null)
                    connections += conn.Value.Count;
            }

            stat.Connections = connections;
            stat.ActiveConnections = ActiveConnections.Count;
            stat.FreeConnections = FreeConnections.Count;
            stat.RecycledConnections = RecycledConnections.Count;
            stat.RequestsInQueue = RequestQueue.Count;
        }

        if ((queryFlags & StatisticsFlags.Cache) != 0)
        {
            stat.CacheEntityCount = CacheConfig.GetCacheEntityCount();
            stat.CacheSize = CacheConfig.GetCacheSize();
        }

        if ((queryFlags & StatisticsFlags.Cookies) != 0)
        {
            List<Cookie> allCookies = CookieJar.AllCookies();
            stat.CookieCount = allCookies.Count;

            uint cookiesSize = 0;
            for (int i = 0; i < allCookies.Count; ++i)
                cookiesSize += allCookies[i].GuessSize();

            stat.CookieJarSize = cookiesSize;
        }

        return stat;
    }

    #region Internal Helper Functions

    private static void SendRequestImpl(HTTPRequest request)
    {
        HttpConnection conn = FindOrCreateFreeConnection(request);

        if (conn != null)
        {
            // found a free connection: put it in the ActiveConnection list(they will be checked periodically in the OnUpdate call)
            if (ActiveConnections.Find(c => c == conn) == null)
                ActiveConnections.Add(conn);

            FreeConnections.Remove(conn);

            request.State = RequestState.Processing;

            request.EnsureUnityForm();

            conn.ProcessRequest(request);
        }
        else
        {
            // If no free connection found and creation prohibited, we will put back to the queue
            request.State = RequestState.Queued;
            RequestQueue.Add(request);
        }
    }

    private static string GetKeyForRequest(HTTPRequest request)
    {
        // proxyUri + requestUri
        // HTTP and HTTPS needs different connections.
        return (request.Proxy != null ? new UriBuilder(request.Proxy.Address.Scheme, request.Proxy.Address.Host, request.Proxy.Address.Port).Uri.ToString() : string.Empty) +
                                        new UriBuilder(request.TargetUri.Scheme, request.TargetUri.Host, request.TargetUri.Port).Uri.ToString();
    }

    /// <summary>
    /// Returns with a HttpConnection instance that we can use to send a HTTPRequest to a given server.
    /// </summary>
    private static HttpConnection FindOrCreateFreeConnection(HTTPRequest request)
    {
        HttpConnection conn = null;
        List<HttpConnection> connections;

        string serverUrl = GetKeyForRequest(request);

        if (Connections.TryGetValue(serverUrl, out connections))
        {
            // count active connections
            int activeConnections = 0;
            for (int i = 0; i < connections.Count; ++i)
                if (connections[i].IsActive)
                    activeConnections++;

            if (activeConnections <= MaxConnectionsPerServer)
                // search for a Free connection
                for (int i = 0; i < connections.Count && conn == null; ++i)
                {
                    var tmpConn = connections[i];

                    if (tmpConn != null &&
                        tmpConn.IsIdle &&
                        (!tmpConn.HasProxyConfig ||
                         tmpConn.CurrentUri == null ||
                         tmpConn.CurrentUri.Host.Equals(request.TargetUri.Host, StringComparison.OrdinalIgnoreCase)))
                        conn = tmpConn;
                }
        }
        else
            Connections.Add(serverUrl, connections = new List<HttpConnection>(MaxConnectionsPerServer));

        // No free connection found?
        if (conn == null)
        {
            // Max connection reached?
            if (connections.Count >= MaxConnectionsPerServer)
                return null;

            // if no, create a new one
            connections.Add(conn = new HttpConnection(serverUrl));
        }

        return conn;
    }

    /// <summary>
    /// Will return true if there are a request in the queue that can be sent out.
    /// </summary>
    private static bool CanProcessFromQueue()
    {
        for (int i = 0; i < RequestQueue.Count; ++i)
            if (FindOrCreateFreeConnection(RequestQueue[i]) != null)
                return true;

        return false;
    }

    private static void RecycleConnection(HttpConnection conn)
    {
        conn.ResetState();

        RecycledConnections.Add(conn);
    }

    internal static HttpConnection GetConnectionOfRequest(HTTPRequest request)
    {
        lock (syncRoot)
        {
            for (int i = 0; i < ActiveConnections.Count; ++i)
            {
                var connection = ActiveConnections[i];
                if (connection.Request == request)
                    return connection;
            }

            return null;
        }
    }

    internal static bool RemoveQueuedRequest(HTTPRequest request)
    {
        return RequestQueue.Remove(request);
    }

    internal static string GetRootCacheFolder()
    {
        try
        {
            if (CacheFolderProvider != null)
                return CacheFolderProvider();
        }
        catch (Exception ex)
        {
            ActiveLogger.ExceptionLogMessage("HTTPManager", "GetRootCacheFolder", ex);
        }

        return UnityEngine.Application.persistentDataPath;
    }

    #endregion

    #region Update Implementation

    /// <summary>
    /// Goes through the connections, handles their states and sends out the queued requests.
    /// </summary>
    public static void UpdateConnections()
    {
        lock (syncRoot)
        {
            InSetup = true;
            try
            {
                for (int i = 0; i < ActiveConnections.Count; ++i)
                {
                    HttpConnection conn = ActiveConnections[i];

                    switch (conn.State)
                    {
                        case AbortReason.Processing:
                            conn.InvokeProgressCallbacks();

                            if (conn.Request.UseStreaming && conn.Request.Response != null && conn.Request.Response.HasPendingChunks())
                                conn.HandleCallback();

                            if ((!conn.Request.UseStreaming && conn.Request.UploadStream == null) || conn.Request.ReuseConnection)
                            {
                                if (DateTime.UtcNow - conn.LastActivity > conn.Request.Timeout)
                                    conn.SetStateAndFinish(AbortReason.TimedOut);
                            }
                            break;

                        case AbortReason.TimedOut:
                            // The connection is still in TimedOut state, and if we waited enough time, we will dispatch the
                            //  callback and recycle the connection
                            if (DateTime.UtcNow - conn.RedirectedAt > TimeSpan.FromMilliseconds(500))
                            {
                                ActiveLogger.VerboseInfoMessage("HTTPManager", "Hard aborting connection becouse of a long waiting TimedOut state");

                                conn.Request.Response = null;
                                conn.Request.State = RequestState.TimedOut;
                                conn.HandleCallback();

                                RecycleConnection(conn);
                            }
                            break;

                        case AbortReason.Redirected:
                            // If the server redirected us, we need to find or create a connection to the new server and send out the request again.
                            SendRequest(conn.Request);

                            RecycleConnection(conn);
                            break;

                        case AbortReason.WaitForRecycle:
                            conn.Request.ForwardFinish();

                            conn.HandleCallback();

                            RecycleConnection(conn);
                            break;

                        case AbortReason.Upgraded:
                            conn.HandleCallback();
                            break;

                        case AbortReason.WaitForProtocolShutdown:
                            IFrameDispatcher dispatcher = conn.Request.Response as IFrameDispatcher;
                            if (dispatcher != null)
                                dispatcher.HandleEvents();

                            if (dispatcher == null || dispatcher.IsClosed)
                            {
                                conn.HandleCallback();

                                conn.Dispose();
                                RecycleConnection(conn);
                            }
                            break;

                        case AbortReason.AbortRequested:
                            dispatcher = conn.Request.Response as IFrameDispatcher;
                            if (dispatcher != null)
                            {
                                dispatcher.HandleEvents();

                                if (dispatcher.IsClosed)
                                {
                                    conn.HandleCallback();
                                    conn.Dispose();

                                    RecycleConnection(conn);
                                }
                            }
                            break;

                        case AbortReason.Closed:
                            conn.Request.ForwardFinish();

                            conn.HandleCallback();

                            RecycleConnection(conn);
                            break;
                    }
                }
            }
            finally
            {
                InSetup = false;
            }

            // Move the recycled connections to the free list
            if (RecycledConnections.Count > 0)
            {
                for (int i = 0; i < RecycledConnections.Count; ++i)
                {
                    var conn = RecycledConnections[i];
                    if (conn.IsIdle)
                    {
                        ActiveConnections.Remove(conn);
                        FreeConnections.Add(conn);
                    }
                }
                RecycledConnections.Clear();
            }

            // Remove stale free connections
            if (FreeConnections.Count > 0)
            {
                for (int i = 0; i < FreeConnections.Count; ++i)
                {
                    var conn = FreeConnections[i];

                    if (conn.IsStale)
                    {
                        List<HttpConnection> connections = null;
                        if (Connections.TryGetValue(conn.Identifier, out connections))
                            connections.Remove(conn);

                        conn.Dispose();
                        FreeConnections.RemoveAt(i);
                        i--;
                    }
                }
            }

            // If we have free room, start to process the queue
            if (CanProcessFromQueue())
            {
                if (RequestQueue.Find(req => req.RetryCount != 0) != null)
                    RequestQueue.Sort((req1, req2) => req1.RetryCount - req2.RetryCount);

                HTTPRequest[] queue = RequestQueue.ToArray();
                RequestQueue.Clear();

                for (int i = 0; i < queue.Length; ++i)
                    SendRequest(queue[i]);
            }
        }

        if (cookies != null)
            cookies.PublishElapsed();
    }

    #endregion

    internal static void ShutdownConnections()
    {
        lock (syncRoot)
        {
            CacheConfig.SaveLibrary();

            foreach (var kvp in Connections)
            {
                foreach (var conn in kvp.Value)
                    conn.Dispose();

                kvp.Value.Clear();
            }

            Connections.Clear();
        }
    }
}
