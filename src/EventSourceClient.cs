using System;
using System.Collections.Generic;

public class EventSourceClient : EngineBase
{
    #region Public interface fields

    /// <summary>
    /// The url of the server(s) where we want to connect.
    /// </summary>
    public Uri ServerUri { get; private set; }

    /// <summary>
    /// The state of the EventSource.
    /// </summary>
    public ConnectionState State {
        get { return _state; }
        private set
        {
            ConnectionState oldState = _state;
            _state = value;

            if (StateChanged != null)
                try
                {
                    StateChanged(this, oldState, _state);
                }
                catch (Exception ex)
                {
                    HttpManager.ActiveLogger.Exception("EventSource", "OnStateChanged", ex);
                }
        }
    }

    /// <summary>
    /// This event is called when the transport is connected.
    /// </summary>
    public event ConnectionHandler Opened;

    /// <summary>
    /// This event is called for every message sent from the server.
    /// </summary>
    public event EventSourceMessageHandler MessageReceived;

    /// <summary>
    /// This event is called when the EventSource encounters an error.
    /// </summary>
    public event ErrorHandler ErrorOccurred;

    /// <summary>
    /// This event is called before a reconnection attempt. Returning false prevents the reconnection.
    /// </summary>
    public event EventSourceFilter ShouldRetry;

    /// <summary>
    /// This event is called when the EventSource or the underlying connection is closed.
    /// </summary>
    public event ConnectionHandler Closed;

    /// <summary>
    /// This event is called whenever the EventSource's State field is changed.
    /// </summary>
    public event StateChangedHandler StateChanged;

    /// <summary>
    /// Last Event Id that we received from the server if has any. The value will be sent in subsequent requests in the "last-event-id" http header.
    /// </summary>
    public string LastEventId { get; private set; }

    /// <summary>
    /// Time to wait before reconnecting after an error or connection loss. Initial value is 2000 milliseconds, the server can change it.
    /// </summary>
    public TimeSpan ReconnectDelay { get; set; }

    /// <summary>
    /// The internally used HTTPRequest that are sent to the server.
    /// </summary>
    public HTTPRequest Request { get; private set; }

    #endregion

    #region Private Fields

    /// <summary>
    /// Field to keep track on the internal State.
    /// </summary>
    private ConnectionState _state;

    /// <summary>
    /// Dictionary to store handlers based on the event's name.
    /// </summary>
    private Dictionary<string, MessageListener> eventTable;

    /// <summary>
    /// How many times the EventSource try to reconnect to the server.
    /// </summary>
    private byte RetryCount = 0;

    /// <summary>
    /// Date of the last interval. When a reconnection is made, we will wait ReconnectDelay time from this time.
    /// </summary>
    private DateTime lastRetry;

    #endregion

    #region Constructors

    public EventSourceClient(Uri uri)
    {
        this.ServerUri = uri;
        this.ReconnectDelay = TimeSpan.FromMilliseconds(2000);

        this.Request = new HTTPRequest(ServerUri, RequestFlags.Get, /*isKeepAlive:*/ false, /*disableCache:*/ true, OnInternalRequestCallback);
        this.Request.SetHeader("Accept", "text/event-stream");
        this.Request.SetHeader("Cache-Control", "no-cache");
        this.Request.SetHeader("Accept-Encoding", "identity");
        this.Request.ProtocolVersion = CacheEntry.ServerSentEvents;
        this.Request.UpgradeCallback = this.OnUpgraded;
        this.Request.DisableRetry = true;
    }

    #endregion

    #region Public Interface

    /// <summary>
    /// Add a new event handler for an event.
    /// </summary>
    /// <param name="eventName">The name of the event that the handler is for.</param>
    /// <param name="action">The handler to register.</param>
    public void AddListener(string eventName, MessageListener action)
    {
        if (eventTable == null)
            eventTable = new Dictionary<string, MessageListener>();

        eventTable[eventName] = action;
    }

    /// <summary>
    /// Remove an event handler.
    /// </summary>
    public void RemoveListener(string eventName)
    {
        if (eventName == null || eventTable == null)
            return;

        eventTable.Remove(eventName);
    }

    /// <summary>
    /// Connect to the server.
    /// </summary>
    public void Connect()
    {
        // Work only from this states
        if (this.State != ConnectionState.Initial &&
            this.State != ConnectionState.Retrying &&
            this.State != ConnectionState.Closed)
            return;

        this.State = ConnectionState.Connecting;

        if (!string.IsNullOrEmpty(this.LastEventId))
            this.Request.SetHeader("Last-Event-ID", this.LastEventId);

        // this request/protocol will call the OnUpgraded event later
        this.Request.SubmitRequest();
    }

    /// <summary>
    /// Maunally close the connection.
    /// </summary>
    public void Close()
    {
        if (this.State == ConnectionState.Closing || this.State == ConnectionState.Closed)
            return;

        this.State = ConnectionState.Closing;

        if (this.Request != null)
            this.Request.Abort();
        else
            this.State = ConnectionState.Closed;
    }

    #endregion

    #region Private Helper Functions

    /// <summary>
    /// Internal callback, called by the request when it's finished wether it's successful or not.
    /// </summary>
    /// <param name="req">The failed request. Its Response property maybe null!</param>
    /// <param name="resp">The Response.</param>
    private void OnInternalRequestCallback(HTTPRequest req, HttpResponse resp)
    {
        if (this.State == ConnectionState.Closed)
            return;

        // If we are going to close down, just move to the closed state and return.
        if (this.State == ConnectionState.Closing)
        {
            SetClosed("OnRequestFinished");
            return;
        }

        string error = string.Empty;
        bool closeConnection = true;

        switch (req.State)
        {
            // Connection timed out: With the new streaming experimental feature it can happen for long polled requests
            case RequestState.Processing:
                closeConnection = !resp.HasHeader("content-length");
                break;

            // Finished successfully
            case RequestState.Finished:
                if (resp.StatusCode == 200 && !resp.HasHeaderValue("content-type", "text/event-stream"))
                {
                    error = "No Content-Type header with value 'text/event-stream' present.";
                    closeConnection = false;
                }

                if (closeConnection &&
                    resp.StatusCode != 500 &&
                    resp.StatusCode != 502 &&
                    resp.StatusCode != 503 &&
                    resp.StatusCode != 504)
                {
                    closeConnection = false;
                    error = string.Format("Request Finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}",
                                    resp.StatusCode,
                                    resp.ReasonPhrase,
                                    resp.Text);
                }

                break;

            // Error during processing the request. Connect to the server, and send messages.
            case RequestState.Error:
                error = "Request Finished with Error! " + (req.RequestException != null ? (req.RequestException.Message + "\n" + req.RequestException.StackTrace) : "No Exception");
                break;

            // Aborted by the client. It's very unlikely that we will see this.
            case RequestState.Aborted:
                error = "OnRequestFinished - Aborted without request. EventSource's State: " + this.State;
                break;

            // Connecting to the server is timed out.
            case RequestState.ConnectionTimedOut:
                error = "Connection Timed Out!";
                break;

            // The request didn't finished in the given time.
            case RequestState.TimedOut:
                error = "Processing the request Timed Out!";
                break;
        }

        if (this.State < ConnectionState.Closing)
        {
            if (!string.IsNullOrEmpty(error))
                CallOnError(error, "OnRequestFinished");

            if (closeConnection)
                DoRetry();
            else
                SetClosed("OnRequestFinished");
        }
        else
            SetClosed("OnRequestFinished");
    }

    /// <summary>
    ///  Does some error handling, marks the end of the processing and starts the retry proocess
    /// </summary>
    private void DoRetry()
    {
        if (RetryCount > 0 || !CallOnRetry())
        {
            SetClosed("Retry");
            return;
        }

        ++RetryCount;

        lastRetry = DateTime.UtcNow;

        HttpManager.Cookies.Subscribe(this);

        this.State = ConnectionState.Retrying;
    }

    /// <summary>
    /// Returns the value fromt he ShouldRetry event handler.
    /// </summary>
    private bool CallOnRetry()
    {
        if (this.ShouldRetry != null)
            try
            {
                return this.ShouldRetry(this);
            }
            catch (Exception ex)
            {
                HttpManager.ActiveLogger.Exception("EventSource", "CallOnRetry", ex);
            }
        return true;
    }

    /// <summary>
    /// HTTPUpgradeHandler same function, establish the connection.
    /// </summary>
    private void OnUpgraded(HTTPRequest req, HttpResponse resp)
    {
        ServerSentEventsResponse response = resp as ServerSentEventsResponse;
        if (response == null)
        {
            CallOnError("Not an EventSourceResponse!", "OnUpgraded");
            return;
        }

        if (this.Opened != null)
            try
            {
                this.Opened(this);
            }
            catch (Exception ex)
            {
                HttpManager.ActiveLogger.Exception("EventSource", "OnOpen", ex);
            }

        response.OnMessage += OnEvent;

        response.StartReceive();

        this.RetryCount = 0;

        this.State = ConnectionState.Open;
    }

    /// <summary>
    /// Calls the ErrorOccurred event.
    /// </summary>
    /// <param name="error">The error message.</param>
    /// <param name="eventName">The name of the event that we want to call.</param>
    private void CallOnError(string error, string eventName)
    {
        if (this.ErrorOccurred != null)
            try
            {
                this.ErrorOccurred(this, error);
            }
            catch (Exception ex)
            {
                HttpManager.ActiveLogger.Exception("EventSource", eventName + " - OnError", ex);
            }
    }

    /// <summary>
    /// Moves to the Closed state and calls the Closed event.
    /// </summary>
    /// <param name="eventName">The name of the event that we want to call.</param>
    private void SetClosed(string eventName)
    {
        this.State = ConnectionState.Closed;

        if (this.Closed != null)
            try
            {
                this.Closed(this);
            }
            catch (Exception ex)
            {
                HttpManager.ActiveLogger.Exception("EventSource", eventName + " - OnClosed", ex);
            }
    }

    /// <summary>
    /// Handler for all message events.
    /// </summary>
    private void OnEvent(ServerSentEventsResponse resp, KeyValueItem args)
    {
        // if we are closing the plugin don't call the event handlers
        if (this.State >= ConnectionState.Closing)
            return;

        if (args.Group != null)
            LastEventId = args.Group;

        if (args.Duration.TotalMilliseconds > 0)
            ReconnectDelay = args.Duration;

        if (string.IsNullOrEmpty(args.Value))
            return;

        if (this.MessageReceived != null)
            try
            {
                this.MessageReceived(this, args);
            }
            catch (Exception ex)
            {
                HttpManager.ActiveLogger.Exception("EventSource", "OnMessageReceived - OnMessage", ex);
            }

        MessageListener action;
        if (!string.IsNullOrEmpty(args.Key) &&
            this.eventTable != null &&
            this.eventTable.TryGetValue(args.Key, out action) &&
            action != null)
            try
            {
                action(this, args);
            }
            catch (Exception ex)
            {
                HttpManager.ActiveLogger.Exception("EventSource", "OnMessageReceived - action", ex);
            }
    }

    /// <summary>
    /// Reconnects after the ReconnectDelay while in the Retrying state.
    /// </summary>
    void EngineBase.OnHeartbeatUpdate(TimeSpan dif)
    {
        if (this.State != ConnectionState.Retrying)
        {
            HttpManager.Cookies.Unsubscribe(this);
            return;
        }

        if (DateTime.UtcNow - this.lastRetry >= this.ReconnectDelay)
        {
            Connect();

            if (this.State != ConnectionState.Connecting)
                SetClosed("OnHeartbeatUpdate");

            HttpManager.Cookies.Unsubscribe(this);
        }
    }

    #endregion
}
