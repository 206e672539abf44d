/*
 * Carries a connection over a single WebSocket2. StartTransport builds the URI and request through
 * ConnectionContext, subscribes four socket events and opens the socket, and queued text is sent
 * only while that socket is open. Incoming messages are parsed and passed to
 * ConnectionContext.OnMessage. Close and log events either complete a shutdown or report an error,
 * depending on State. Every handler ignores events from any socket other than the current
 * _webSocket, so a socket cleared by OnTransportStopped or OnSocketReleased no longer affects
 * state.
 */
using System;

public sealed class WebSocketTransport2 : IConnectionOwner {
    private WebSocket2 _webSocket;
    public WebSocketTransport2(ConnectionOptions options) : base("webSockets", options) {
    }
    public override bool SupportsKeepAlive {
        get {
            return true;
        }
    }
    public override TransportType TransportType {
        get {
            return TransportType.WebSocket;
        }
    }
    public override void StartTransport() {
        // A second start while a socket exists only logs a warning, so at most one socket is held
        // at a time.
        if (this._webSocket != null) {
            HttpManager.ActiveLogger.Warning("WebSocketTransport", "Start - WebSocket already created!");
            return;
        }
        if (this.State != ConnectionState3.Reconnecting) {
            this.State = ConnectionState3.Connecting;
        }
        // A Reconnecting state is kept and selects Reconnect mode; any other state was just set to
        // Connecting and selects Connect mode.
        ConnectionMode mode = this.State == ConnectionState3.Reconnecting ? ConnectionMode.Reconnect
                                                                          : ConnectionMode.Connect;
        Uri uri = ConnectionContext.BuildUri(mode, this);
        this._webSocket = new WebSocket2(uri);
        this._webSocket.Opened += new OpenHandler(this.WSocket_OnOpen);
        this._webSocket.MessageReceived += new MessageHandler(this.WSocket_OnMessage);
        this._webSocket.ErrorReceived += new CloseHandler(this.WSocket_OnClosed);
        this._webSocket.Logged += new LogHandler(this.WSocket_OnError);
        // The request is prepared for the chosen mode before Open, so the opening request carries
        // those settings.
        ConnectionContext.PrepareRequest(this._webSocket.Request, mode);
        this._webSocket.Open();
    }
    protected override void SendQueuedText(string json) {
        // Text is dropped without error when there is no socket or it is not open.
        if ((this._webSocket != null) && this._webSocket.IsOpen) {
            this._webSocket.Send(json);
        }
    }
    public override void OnTransportStopped() {
        if (this._webSocket != null) {
            // Handlers are detached before Close, so events raised while closing never reach this
            // transport.
            this._webSocket.Opened = null;
            this._webSocket.MessageReceived = null;
            this._webSocket.ErrorReceived = null;
            this._webSocket.Logged = null;
            this._webSocket.Close();
        }
        this._webSocket = null;
    }
    protected override void OnTransportReset() {
    }
    protected override void OnSocketReleased() {
        if ((this._webSocket != null) && this._webSocket.IsOpen) {
            this._webSocket.Close();
            this._webSocket = null;
        }
    }
    private void WSocket_OnOpen(WebSocket2 ws) {
        if (ws != this._webSocket) {
            return;
        }
        HttpManager.ActiveLogger.Information("WebSocketTransport", "WSocket_OnOpen");
        this.OnConnected();
    }
    private void WSocket_OnMessage(WebSocket2 ws, string message) {
        if (ws != this._webSocket) {
            return;
        }
        ConnectionResult result = IConnectionOwner.Parse(ConnectionContext.JsonEncoder, message);
        // A null parse result is not forwarded.
        if (result != null) {
            ConnectionContext.OnMessage(result);
        }
    }
    private void WSocket_OnClosed(WebSocket2 ws, ushort code, string message) {
        if (ws != this._webSocket) {
            return;
        }
        string reason = code.ToString() + " : " + message;
        HttpManager.ActiveLogger.Information("WebSocketTransport", "WSocket_OnClosed " + reason);
        // Only a close during Closing ends cleanly; any other close, e.g. code 1006 with message
        // "x", reports "1006 : x" as an error.
        if (this.State == ConnectionState3.Closing) {
            this.State = ConnectionState3.Closed;
        } else {
            ConnectionContext.Error(reason);
        }
    }
    private void WSocket_OnError(WebSocket2 ws, string reason) {
        if (ws != this._webSocket) {
            return;
        }
        // A log event during Closing or Closed finishes the abort instead of raising an error.
        if ((this.State == ConnectionState3.Closing) || (this.State == ConnectionState3.Closed)) {
            this.AbortFinished();
        } else {
            HttpManager.ActiveLogger.Error("WebSocketTransport", "WSocket_OnError " + reason);
            ConnectionContext.Error(reason);
        }
    }
}
