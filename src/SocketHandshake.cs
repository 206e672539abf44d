/*
 * Performs a polling handshake for a SocketManager and turns the server's JSON answer into session
 * settings. Start builds a request URI from the manager's address, a timestamp, an incrementing
 * sequence number and extra query options, then submits it. OnHandshakeCallback takes the answer,
 * skips to the first brace, and lets Parse read the session id, upgrade list, ping interval and
 * ping timeout. On success the response is kept and OnConnected fires once; every failure goes
 * through RaiseOnFailed, which logs and fires OnFailed once. Abort cancels a pending request and
 * drops both handlers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

public sealed class SocketHandshake
{
    [DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string sessionId;
    [DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private List<string> upgrades;
    [DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private TimeSpan pingInterval;
    [DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private TimeSpan pingTimeout;
    [DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private SocketManager context;

    /// <summary>
    /// Called when handshake data arrived and parsed successfully.
    /// </summary>
	public Action<SocketHandshake> OnConnected;

    /// <summary>
    /// Called when the handshake failed.
    /// Arg1: the instance
    /// Arg2: error text
    /// </summary>
    public Action<SocketHandshake, string> OnFailed;

    /// <summary>
    /// Non-null only while a request is in flight. Start uses it to avoid sending twice, and the
    /// callback clears it first so a later Start can send again.
    /// </summary>
    private HTTPRequest HandshakeRequest;

    /// <summary>
    /// The handshake's answer: after the open packet it may hold more, such as the root namespace's connect ("97:0{...}2:40").
    /// </summary>
    internal HttpResponse Response { get; private set; }

    public SocketHandshake(SocketManager manager)
    {
        this.Context = manager;
    }

    /// <summary>
    /// Because both handlers are cleared, a callback that still arrives for the aborted request can
    /// only log; it raises neither event.
    /// </summary>
    internal void Abort()
    {
        if (HandshakeRequest != null)
        {
            this.HandshakeRequest.Abort();
        }
        this.HandshakeRequest = null;
        this.OnConnected = null;
        this.OnFailed = null;
    }

    public TimeSpan PingTimeout
    {
        get
        {
            return this.pingTimeout;
        }
        private set
        {
            this.pingTimeout = value;
        }
    }

    /// <summary>
    /// Elements that are not strings are skipped, so ["websocket", 3] becomes ["websocket"]. If the
    /// value is not a list, items is null and the Count access throws, which Parse's catch treats
    /// as a failed parse.
    /// </summary>
    private static List<string> GetStringList(Dictionary<string, object> from, string key)
    {
        List<object> items = Get(from, key) as List<object>;
        List<string> list = new List<string>(items.Count);
        for (int i = 0; i < items.Count; i++)
        {
            string text = items[i] as string;
            if (text != null)
            {
                list.Add(text);
            }
        }
        return list;
    }

    public List<string> Upgrades
    {
        get
        {
            return this.upgrades;
        }
        private set
        {
            this.upgrades = value;
        }
    }

    private void OnHandshakeCallback(HTTPRequest req, HttpResponse resp)
    {
        this.HandshakeRequest = null;
        switch (req.State)
        {
            case RequestState.Finished:
                if (resp.IsSuccess)
                {
                    HttpManager.ActiveLogger.Information("HandshakeData", "Handshake data arrived: " + resp.Text);
                    // Anything before the first brace, such as the "97:0" prefix, is dropped
                    // before decoding.
                    int num = resp.Text.IndexOf("{");
                    if (num < 0)
                    {
                        RaiseOnFailed("Invalid handshake text: " + resp.Text);
                        return;
                    }
                    // Parse fills this instance and returns it, so payload serves only as the null
                    // check.
                    SocketHandshake payload = Parse(resp.Text.Substring(num));
                    if (payload == null)
                    {
                        RaiseOnFailed("Parsing Handshake data failed: " + resp.Text);
                        return;
                    }
                    this.Response = resp;
                    // With no OnConnected handler, the response is still stored but nothing is
                    // raised.
                    if (this.OnConnected != null)
                    {
                        this.OnConnected(this);
                        // Clearing the handler after the call means success is reported at most
                        // once per handler.
                        this.OnConnected = null;
                        return;
                    }
                }
                else
                {
                    RaiseOnFailed(string.Format("Handshake request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2} Uri: {3}", new object[]
                    {
                            resp.StatusCode,
                            resp.ReasonPhrase,
                            resp.Text,
                            req.TargetUri
                    }));
                    return;
                }
                break;
            case RequestState.Error:
                // The stack trace is appended to the message; when no exception is recorded, the
                // error text is empty.
                this.RaiseOnFailed((req.RequestException != null) ? (req.RequestException.Message + " " + req.RequestException.StackTrace) : string.Empty);
                return;
            default:
                // Any other request state is reported by its name.
                this.RaiseOnFailed(req.State.ToString());
                break;
        }
    }

    private static string GetString(Dictionary<string, object> from, string key)
    {
        return Get(from, key) as string;
    }

    private static int GetInt(Dictionary<string, object> from, string key)
    {
        // JSON numbers come back as double, so the value is cast through double: 25000.0 becomes
        // 25000 and any fraction is truncated. A value that is not a number throws, and Parse
        // catches it.
        return (int)(double)Get(from, key);
    }

    /// <summary>
    /// A missing key throws instead of returning null, so Parse's catch treats any absent field as
    /// a failed handshake.
    /// </summary>
    private static object Get(Dictionary<string, object> from, string key)
    {
        object value;
        if (!from.TryGetValue(key, out value))
        {
            throw new Exception(string.Format("Can't get {0} from Handshake data!", key));
        }
        return value;
    }

    /// <summary>
    /// Fields are assigned in order, so if a later field fails, earlier ones such as SessionId stay
    /// set even though null is returned.
    /// </summary>
    private SocketHandshake Parse(string str)
	{
		bool success = false;
		// If decoding succeeds but the top level is not an object, json is null; the lookup then
		// throws inside the try and Parse returns null.
		Dictionary<string, object> json = (JsonParser.Decode(str, ref success) as Dictionary<string, object>);
		if (!success)
		{
			return null;
        }
        try
        {
            this.SessionId = GetString(json, "sid");
            this.Upgrades = GetStringList(json, "upgrades");
            this.PingInterval = TimeSpan.FromMilliseconds((double)GetInt(json, "pingInterval"));
            this.PingTimeout = TimeSpan.FromMilliseconds((double)GetInt(json, "pingTimeout"));
        }
        catch
        {
			return null;
        }
        return this;
    }

    /// <summary>
    /// Each call increments the manager's Sequence, so the t parameter changes between requests.
    /// For example, timestamp 1700 with sequence 5 gives t=1700-5.
    /// </summary>
    internal void Start()
    {
        if (HandshakeRequest != null)
        {
            return;
        }
        // Send Handshake request
        // http://127.0.0.1:8080/socket.io/?EIO=4&transport=polling&t=-MiAe3foa
        string uriString = string.Format("{0}?EIO={1}&transport=polling&t={2}-{3}{4}&b64=true", new object[]
        {
                Context.Uri.ToString(),
                4,
                Context.TimestampMs,
                this.Context.Sequence++,
                this.Context.Options.AdditionalQueryString()
        });
        HandshakeRequest = new HTTPRequest(new Uri(uriString), new RequestCallback(OnHandshakeCallback))
        {
            DisableCache = true
        };
        this.HandshakeRequest.SubmitRequest();
        HttpManager.ActiveLogger.Information("HandshakeData", "Handshake request sent");
    }

    public SocketManager Context
    {
        get
        {
            return this.context;
        }
        private set
        {
            this.context = value;
        }
    }

    public string SessionId
    {
        get
        {
            return this.sessionId;
        }
        private set
        {
            this.sessionId = value;
        }
    }

    /// <summary>
    /// The error is always logged, but the handler is invoked at most once, because it is cleared
    /// afterwards.
    /// </summary>
    private void RaiseOnFailed(string err)
    {
        HttpManager.ActiveLogger.Error("HandshakeData", "Handshake request failed with error: " + err);

        if (this.OnFailed != null)
        {
            this.OnFailed(this, err);
            this.OnFailed = null;
        }
    }

    /// <summary>
    /// Sid, GetSid, GetSessionId and GetId all return the same SessionId value.
    /// </summary>
    public string Sid { get { return SessionId; } }

    public string GetSid() { return SessionId; }

    public string GetSessionId() { return SessionId; }

    public string GetId() { return SessionId; }

    /// <summary>
    /// This reads SocketManager's static value, not anything from the handshake response.
    /// </summary>
    public int GetProtocolVersion() { return SocketManager.ProtocolVersion; }

	public TimeSpan PingInterval
    {
        get
        {
            return this.pingInterval;
        }
        private set
        {
            this.pingInterval = value;
        }
    }
}
