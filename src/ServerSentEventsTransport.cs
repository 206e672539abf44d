/*
 * Runs a connection over an event-source client. StartTransport builds a connect or reconnect URI
 * from the current state, opens the source and subscribes four handlers. Incoming messages either
 * signal readiness ("initialized") or are parsed and passed to the connection context. Closes and
 * errors share one handler: it calls StartTransport while reconnecting, finishes a pending close,
 * or reports the error. ReleaseTransport detaches the handlers and clears the source, which lets
 * StartTransport create a new one.
 */
using System;

/// <summary> A transport that receives the server's messages through server-sent events. </summary> 
public sealed class ServerSentEventsTransport : ITransport {
    private EventSourceClient source;
    private void OnEventSourceMessage(EventSourceClient eventSource, KeyValueItem message)  {
        // The "initialized" message marks the connection as ready and is never parsed as a
        // payload.
        if (message.Value.Equals("initialized"))  {
            this.OnConnected();
            return;
        }
        ConnectionResult result = IConnectionOwner.ParseMessage(ConnectionContext.JsonEncoder, message.Value);
        // A null parse result is dropped without notifying the context.
        if (result != null)  {
            ConnectionContext.OnMessage(result);
        }
    }
    private void OnEventSourceOpen(EventSourceClient eventSource)  {
        HttpManager.ActiveLogger.Information("Transport - " + this.Name, "OnEventSourceOpen");
    }
    /// <summary> Closes the transport. </summary> 
    public override void CloseTransport()  {
        base.CloseTransport();
        this.source.Close();
    }
    /// <summary> Creates an instance of SSE transport. </summary> 
    public ServerSentEventsTransport(ConnectionOptions options) : base ("serverSentEvents", options)  {
    }
    /// <summary> Represents the type of the current instance. </summary> 
    /// <value>A value of <see cref="TransportType.ServerSentEvents"/></value>
    public override TransportType TransportType => TransportType.ServerSentEvents;
    public override void OnAbort()  {
    }
    /// <summary> Detaches the event handlers and closes the event source. </summary> 
    public override void ReleaseTransport()  {
        this.source.Opened -= this.OnEventSourceOpen;
        this.source.MessageReceived -= this.OnEventSourceMessage;
        this.source.ErrorOccurred -= this.OnEventSourceError;
        this.source.Closed -= this.OnEventSourceClosed;
        this.source.Close();
        // StartTransport refuses to run while this field is set and only logs a warning, so
        // clearing it here is what allows a later start.
        this.source = null;
    }
    public override bool SupportsReconnection => true;
    protected override void OnClosingComplete()  {
        // Only Closing advances to Closed, and any other state is left unchanged.
        if (this.State == ConnectionState3.Closing)  {
            this.State = ConnectionState3.Closed;
        }
    }
    private void OnEventSourceClosed(EventSourceClient eventSource)  {
        HttpManager.ActiveLogger.Information("Transport - " + this.Name, "OnEventSourceClosed");
        // Closes go through the error handler, so the same state checks decide the outcome. The
        // fixed text reaches the context only when the state is not Reconnecting, Closed or
        // Closing.
        this.OnEventSourceError(eventSource, "EventSource Closed!");
    }
    private void OnEventSourceError(EventSourceClient eventSource, string error)  {
        HttpManager.ActiveLogger.Information("Transport - " + this.Name, "OnEventSourceError");
        if (this.State == ConnectionState3.Reconnecting)  {
            this.StartTransport();
            return;
        }
        if (this.State == ConnectionState3.Closed)  {
            return;
        }
        if (this.State == ConnectionState3.Closing)  {
            this.State = ConnectionState3.Closed;
        }
        else  {
            ConnectionContext.Error(error);
        }
    }
    /// <summary> Starts the transport by opening the event source. </summary> 
    public override void StartTransport()  {
        if (this.source != null)  {
            HttpManager.ActiveLogger.Warning("ServerSentEventsTransport", "Start - EventSource already created!");
            return;
        }
        // Reconnecting is kept as it is, so that the mode below becomes Reconnect rather than
        // Connect.
        if (this.State != ConnectionState3.Reconnecting)  {
            this.State = ConnectionState3.Connecting;
        }
        ConnectionMode mode = this.State == ConnectionState3.Reconnecting ? ConnectionMode.Reconnect : ConnectionMode.Connect;
        System.Uri uri = ConnectionContext.BuildUri(mode, this);
        this.source = new EventSourceClient(uri);
        this.source.Opened += this.OnEventSourceOpen;
        this.source.MessageReceived += this.OnEventSourceMessage;
        this.source.ErrorOccurred += this.OnEventSourceError;
        this.source.Closed += this.OnEventSourceClosed;
        // The client's own retries are refused, so recovery depends only on the error handler's
        // state checks.
        this.source.ShouldRetry += delegate {
            return false;
        };
        this.source.Connect();
    }
}
