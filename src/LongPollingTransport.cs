/*
 * Runs a long-polling transport over plain HTTP GET requests. OpenConnection sends one connect or
 * reconnect request, handled by OnConnectFinished. After that, the periodic update hook starts a
 * poll when the connection is Started, no poll is outstanding and the wait since the last poll has
 * passed. Each poll response is parsed and handed to the connection context, may change the poll
 * delay, and clears pollRequest so a later update can poll again. OnStart subscribes to cookies
 * and stamps lastPoll; OnStop and OnAbort unsubscribe, and OnAbort also cancels the outstanding
 * poll.
 */
using System;

public sealed class LongPollingTransport : ITransport, EngineBase {
  /// <summary>
  /// Extra wait taken from a RetryHint in a response; it starts at zero until the server sends one.
  /// </summary>
  TimeSpan pollDelay;
  TimeSpan pollTimeout;
  /// <summary>
  /// Non-null only while a poll is in flight, which stops the update hook from starting a second
  /// poll.
  /// </summary>
  HTTPRequest pollRequest;
  DateTime lastPoll;

  public override void OnAbort() {
    HttpManager.Cookies.Unsubscribe(this);
    if(pollRequest != null) {
      pollRequest.Abort();
      pollRequest = null;
    }
  }
  protected override void OnStop() {
    HttpManager.Cookies.Unsubscribe(this);
  }
  protected override void OnStart() {
    lastPoll = DateTime.UtcNow;
    HttpManager.Cookies.Subscribe(this);
  }
  public override bool IsKeepAliveEnabled {
    get {
      return false;
    }
  }
  public LongPollingTransport(ConnectionOptions connection) : base("longPolling", connection) {
    lastPoll = DateTime.MinValue;
    // Gives polls a margin over the negotiated timeout, so a 110 s connection timeout becomes a
    // 120 s poll timeout.
    pollTimeout = connection.NegotiationResult.ConnectionTimeout + TimeSpan.FromSeconds(10);
  }
  public override void OpenConnection() {
    HttpManager.ActiveLogger.Information("Transport - "+Name, "Sending Open Request");
    // A reconnect keeps its Reconnecting state, so the next line picks Reconnect mode; any other
    // state becomes Connecting and uses Connect mode.
    if(State != ConnectionState3.Reconnecting) {
      State = ConnectionState3.Connecting;
    }
    ConnectionMode mode = State == ConnectionState3.Reconnecting?ConnectionMode.Reconnect:ConnectionMode.Connect;
    HTTPRequest request = new HTTPRequest(ConnectionContext.BuildUri(mode, this), RequestFlags.Get, true, true, OnConnectFinished);
    ConnectionContext.PrepareRequest(request, mode);
    request.SubmitRequest();
  }
  void OnConnectFinished(HTTPRequest request, HttpResponse response) {
    string reason = string.Empty;
    switch (request.State) {
      case RequestState.Finished:
        if (response.IsSuccess) {
          HttpManager.ActiveLogger.Information("Transport - "+Name, "Connect - Request Finished Successfully! "+response.Text);
          // Marks the connection as connected before parsing, so this happens even when the body
          // yields no message.
          OnConnected();
          ConnectionResult message = IConnectionOwner.Parse(ConnectionContext.JsonEncoder, response.Text);
          if (message != null) {
            ConnectionContext.OnMessage(message);
            RetryHint hint = message as RetryHint;
            if (hint != null) {
              if (hint.LongPollDelay.HasValue) {
                pollDelay = hint.LongPollDelay.Value;
              }
            }
          }
        } else {
          reason = string.Format("Connect - Request Finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}", response.StatusCode, response.ReasonPhrase, response.Text);
        }
      break;
      case RequestState.Error:
        reason = "Connect - Request Finished with Error! "+
(request.RequestException != null? request.RequestException.Message+"\n"+request.RequestException.StackTrace : "No Exception");
      break;
      case RequestState.Aborted:
        reason = "Connect - Request Aborted!";
      break;
      case RequestState.ConnectionTimedOut:
        reason = "Connect - Connection Timed Out!";
      break;
      case RequestState.TimedOut:
        reason = "Connect - Processing the request Timed Out!";
      break;
    }
    // Every failure, including a non-success status, goes to ConnectionContext.Error; a request
    // state not listed above leaves reason empty and reports nothing.
    if (!string.IsNullOrEmpty(reason)) {
      ConnectionContext.Error(reason);
    }
  }

  public override TransportType CurrentKind {
    get {
      return TransportType.LongPoll;
    }
  }
  void EngineBase.LBCOOGPJBAN(TimeSpan elapsed) {
    ConnectionState3 state = State;
    switch(state) {
      case ConnectionState3.Started:
        // The next poll waits for both delays after lastPoll, so a last poll at t=0 with a
        // pollDelay of 2 s and a negotiated delay of 3 s polls at t=5 s.
        if(pollRequest == null && DateTime.UtcNow >= lastPoll+pollDelay+ConnectionContext.NegotiationResult.LongPollDelay) {
          Poll();
        }
      break;
    }
  }
  void Poll() {
    pollRequest = new HTTPRequest(ConnectionContext.BuildUri(ConnectionMode.Poll, this), RequestFlags.Get, true, true, OnPollFinished);
    ConnectionContext.PrepareRequest(pollRequest, ConnectionMode.Poll);
    pollRequest.Timeout = pollTimeout;
    pollRequest.SubmitRequest();
  }
  void OnPollFinished(HTTPRequest request, HttpResponse response) {
    // Returns before clearing pollRequest, because OnAbort already clears it after aborting.
    if (request.State == RequestState.Aborted) {
      HttpManager.ActiveLogger.Warning("Transport - "+Name, "Poll - Request Aborted!");
      return;
    }
    pollRequest = null;
    string reason = string.Empty;
    switch (request.State) {
      case RequestState.Finished:
        if (response.IsSuccess) {
          HttpManager.ActiveLogger.Information("Transport - "+Name, "Poll - Request Finished Successfully! "+response.Text);
          ConnectionResult message = IConnectionOwner.Parse(ConnectionContext.JsonEncoder, response.Text);
          if (message != null) {
            ConnectionContext.OnMessage(message);
            RetryHint hint = message as RetryHint;
            if (hint != null) {
              if (hint.LongPollDelay.HasValue) {
                pollDelay = hint.LongPollDelay.Value;
              }
            }
            // lastPoll moves only when a message was parsed, so after an empty or unparsable
            // response the delay is still measured from the older time.
            lastPoll = DateTime.UtcNow;
          }
        } else {
          reason = string.Format("Poll - Request Finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}", response.StatusCode, response.ReasonPhrase, response.Text);
        }
      break;
      case RequestState.Error:
        reason = "Poll - Request Finished with Error! "+
(request.RequestException != null? request.RequestException.Message+"\n"+request.RequestException.StackTrace : "No Exception");
      break;
      case RequestState.ConnectionTimedOut:
        reason = "Poll - Connection Timed Out!";
      break;
      case RequestState.TimedOut:
        reason = "Poll - Processing the request Timed Out!";
      break;
    }
    if (!string.IsNullOrEmpty(reason)) {
      ConnectionContext.Error(reason);
    }
  }
}
