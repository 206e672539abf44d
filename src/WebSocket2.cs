/*
 * Performs a WebSocket upgrade over an HTTP request and relays the resulting connection's events
 * to its own public handler fields. The constructor builds the upgrade request and its headers,
 * and Open submits it once. When the request finishes, failures go to Failed and Logged. On
 * upgrade, the WebSocketConnection is kept, Opened is raised, the text, binary, close and optional
 * frame callbacks are wired, and receiving starts. Send and Close forward to that connection only
 * while IsOpen holds, and otherwise do nothing.
 */
using System;

public sealed class WebSocket2 {
    public OpenHandler Opened;
    public MessageHandler MessageReceived;
    public BinaryHandler BinaryReceived;
    public CloseHandler ErrorReceived;
    public ClosedHandler Failed;
    public LogHandler Logged;
    public DataHandler DataReceived;

    /// <summary>
    /// Set after the first submit so Open sends the request at most once per instance.
    /// </summary>
    private bool requestSent;
    /// <summary>
    /// Stays null until OnUpgraded gets a WebSocketConnection response, so IsOpen and every Send
    /// and Close overload are no-ops before that.
    /// </summary>
    private WebSocketConnection connection;

    public bool IsOpen {
        get {
            return connection != null && !connection.IsClosed;
        }
    }

    public bool UseCompression { get; set; }

    public int ReceiveLimit { get; set; }

    public HTTPRequest Request { get; private set; }

    public WebSocket2(Uri uri) : this(uri, string.Empty, string.Empty) {
    }

    public WebSocket2(Uri uri, string origin, string protocol = "") {
        // The default is 1000. OnUpgraded also passes this value to StartPinging when
        // UseCompression is set.
        ReceiveLimit = 1000;

        // A URI with no explicit port is rebuilt with 443 for a wss scheme (any case) and 80
        // otherwise, so the Host header always carries a port. Only the scheme, host and
        // PathAndQuery are kept.
        if (uri.Port == -1) {
            uri = new Uri(uri.Scheme + "://" + uri.Host + ":" + (uri.Scheme.Equals("wss", StringComparison.OrdinalIgnoreCase) ? "443" : "80") + uri.PathAndQuery);
        }

        // Non-upgrade completions go to OnRequestFinished, and the switched connection goes to
        // OnUpgraded.
        Request = new HTTPRequest(uri, new RequestCallback(OnRequestFinished));
        Request.UpgradeCallback = new RequestCallback(OnUpgraded);

        Request.SetHeader("Host", uri.Host + ":" + uri.Port);
        Request.SetHeader("Upgrade", "websocket");
        Request.SetHeader("Connection", "keep-alive, Upgrade");
        // The four objects' hash codes supply four bytes each, exactly filling GetSecKey's 16-byte
        // buffer.
        Request.SetHeader("Sec-WebSocket-Key", GetSecKey(new object[] { this, Request, uri, new object() }));

        if (!string.IsNullOrEmpty(origin)) {
            Request.SetHeader("Origin", origin);
        }

        Request.SetHeader("Sec-WebSocket-Version", "13");

        if (!string.IsNullOrEmpty(protocol)) {
            Request.SetHeader("Sec-WebSocket-Protocol", protocol);
        }

        Request.SetHeader("Cache-Control", "no-cache");
        Request.SetHeader("Pragma", "no-cache");
        Request.DisableCache = true;

        // The proxy settings are copied at construction time, so later changes to
        // HttpManager.ProxySettings do not reach this instance.
        if (HttpManager.ProxySettings != null) {
            Request.Proxy = new ConnectionConfig(HttpManager.ProxySettings.Address, HttpManager.ProxySettings.Handler, false, false, HttpManager.ProxySettings.AllowRedirect);
        }
    }

    private void OnRequestFinished(HTTPRequest request, HttpResponse response) {
        string reason = string.Empty;

        switch (request.State) {
        case RequestState.Finished:
            // A 101 status is accepted alongside IsSuccess. It is only logged, and no handler is
            // called.
            if (response.IsSuccess || response.StatusCode == 101) {
                HttpManager.ActiveLogger.Information("WebSocket", string.Format("Request finished. Status Code: {0} Message: {1}", response.StatusCode.ToString(), response.ReasonPhrase));
                return;
            }
            reason = string.Format("Request Finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}", response.StatusCode, response.ReasonPhrase, response.Text);
            break;
        case RequestState.Error:
            reason = "Request Finished with Error! " + (request.RequestException != null ? "Exception: " + request.RequestException.Message + request.RequestException.StackTrace : string.Empty);
            break;
        case RequestState.Aborted:
            reason = "Request Aborted!";
            break;
        case RequestState.ConnectionTimedOut:
            reason = "Connection Timed Out!";
            break;
        case RequestState.TimedOut:
            reason = "Processing the request Timed Out!";
            break;
        // Any other state returns without calling Failed or Logged.
        default:
            return;
        }

        if (Failed != null) {
            // The request's exception is passed as is and may be null, for example for a server
            // error status.
            Failed(this, request.RequestException);
        }

        if (Logged != null) {
            Logged(this, reason);
        }

        // The reason is written to the global logger only when neither handler is attached, so it
        // is never lost.
        if (Failed == null && Logged == null) {
            HttpManager.ActiveLogger.Error("WebSocket", reason);
        }
    }

    private void OnUpgraded(HTTPRequest request, HttpResponse response) {
        // A response that is not a WebSocketConnection counts as a failed upgrade. Unlike
        // OnRequestFinished, this path has no fallback log when no handlers are set.
        connection = response as WebSocketConnection;

        if (connection == null) {
            if (Failed != null) {
                Failed(this, request.RequestException);
            }

            if (Logged != null) {
                string reason = string.Empty;
                if (request.RequestException != null) {
                    reason = request.RequestException.Message + " " + request.RequestException.StackTrace;
                }
                Logged(this, reason);
            }
            return;
        }

        if (Opened != null) {
            // An exception thrown by Opened is logged and swallowed, so the callbacks below are
            // still wired and receiving still starts.
            try {
                Opened(this);
            } catch (Exception ex) {
                HttpManager.ActiveLogger.Exception("WebSocket", "OnOpen", ex);
            }
        }

        // These callbacks are assigned before StartReceive is called.
        connection.TextReceived = new Action<WebSocketConnection, string>(OnTextReceived);
        connection.BinaryReceived = new Action<WebSocketConnection, byte[]>(OnBinaryReceived);
        connection.Closed = new Action<WebSocketConnection, ushort, string>(OnClosed);

        // Frames are hooked only if DataReceived is already set at upgrade time. Attaching it
        // later gets no frames.
        if (DataReceived != null) {
            connection.FrameReceived = new Action<WebSocketConnection, WebSocketFrame2>(OnFrameReceived);
        }

        if (UseCompression) {
            // The interval is floored at 100: a ReceiveLimit of 50 gives 100, and the default 1000
            // stays 1000.
            connection.StartPinging(Math.Max(ReceiveLimit, 100));
        }

        connection.StartReceive();
    }

    private void OnTextReceived(WebSocketConnection ws, string message) {
        if (MessageReceived != null) {
            MessageReceived(this, message);
        }
    }

    private void OnBinaryReceived(WebSocketConnection ws, byte[] data) {
        if (BinaryReceived != null) {
            BinaryReceived(this, data);
        }
    }

    private void OnClosed(WebSocketConnection ws, ushort code, string message) {
        if (ErrorReceived != null) {
            ErrorReceived(this, code, message);
        }
    }

    private void OnFrameReceived(WebSocketConnection ws, WebSocketFrame2 frame) {
        if (DataReceived != null) {
            DataReceived(this, frame);
        }
    }

    public void Open() {
        // After one submit this returns early, so the same instance cannot open again after
        // closing.
        if (requestSent || Request == null) {
            return;
        }

        Request.SubmitRequest();
        requestSent = true;
    }

    public void Send(string message) {
        // While the connection is not open, the message is dropped silently, with no error.
        if (IsOpen) {
            connection.Send(message);
        }
    }

    public void Send(byte[] buffer) {
        if (IsOpen) {
            connection.Send(buffer);
        }
    }

    public void Send(byte[] buffer, ulong offset, ulong count) {
        if (IsOpen) {
            connection.Send(buffer, offset, count);
        }
    }

    public void Send(FrameBase frame) {
        if (IsOpen) {
            connection.Send(frame);
        }
    }

    public void Close() {
        if (IsOpen) {
            connection.Close();
        }
    }

    public void Close(ushort code, string message) {
        if (IsOpen) {
            connection.Close(code, message);
        }
    }

    private string GetSecKey(object[] from) {
        byte[] keys = new byte[16];
        int pos = 0;

        for (int i = 0; i < from.Length; i++) {
            byte[] hash = BitConverter.GetBytes(from[i].GetHashCode());

            // pos stops at 16, so bytes beyond the buffer are ignored. With fewer than four
            // objects, the remaining bytes stay zero. The 16 bytes encode to a 24-character Base64
            // string.
            for (int j = 0; j < hash.Length && pos < keys.Length; j++) {
                keys[pos++] = hash[j];
            }
        }

        return Convert.ToBase64String(keys);
    }
}
