using System;
using System.Collections.Generic;

/// <summary>
/// The base of the SignalR transports. The connection starts a transport (connect or reconnect), the transport calls
/// OnConnected once the server answered, and this class sends the start request. The transports name their hooks
/// differently; each overrides one name of each chain below and the others reach it.
/// </summary>
public abstract class IConnectionOwner
{
	public string Name { get; private set; }

	public ConnectionOptions ConnectionContext { get; private set; }

	public ConnectionState3 State { get; set; }

	protected IConnectionOwner(string name, ConnectionOptions connection)
	{
		Name = name;
		ConnectionContext = connection;
	}

	/// <summary>Connects (or, in the Reconnecting state, reconnects) to the server.</summary>
	public virtual void StartTransport() => OpenConnection();

	public virtual void OpenConnection()
	{
	}

	/// <summary>True when the server's keep-alive messages reach the client over this transport.</summary>
	public virtual bool SupportsKeepAlive => SupportsReconnection;

	public virtual bool SupportsReconnection => IsKeepAliveEnabled;

	public virtual bool IsKeepAliveEnabled => false;

	public virtual TransportType TransportType => CurrentKind;

	public virtual TransportType CurrentKind => TransportType;

	/// <summary>Stops the transport without ending the connection on the server (before a reconnect).</summary>
	public virtual void OnTransportStopped() => ReleaseTransport();

	public virtual void ReleaseTransport() => OnAbort();

	public virtual void OnAbort()
	{
	}

	/// <summary>Called once the transport is started (after the start request, or reconnected).</summary>
	protected virtual void OnTransportReset() => OnStart();

	protected virtual void OnStart()
	{
	}

	/// <summary>Called once the server has ended the connection (after the abort request).</summary>
	protected virtual void OnSocketReleased() => OnClosingComplete();

	protected virtual void OnClosingComplete() => OnStop();

	protected virtual void OnStop()
	{
	}

	protected abstract void SendQueuedText(string json);

	/// <summary>Sends a message (a hub call) to the server.</summary>
	public void Send(string json) => SendQueuedText(json);

	/// <summary>The server answered the connect request: a new connection is started, a reconnected one goes on.</summary>
	public void OnConnected()
	{
		if (State == ConnectionState3.Reconnecting)
		{
			Started();
			ConnectionContext.TransportReconnected();
			return;
		}
		if (State != ConnectionState3.Connecting)
			return;
		var request = new HTTPRequest(ConnectionContext.BuildUri(ConnectionMode.Start, this), RequestFlags.Get, true, true, OnStartFinished);
		ConnectionContext.PrepareRequest(request, ConnectionMode.Start);
		request.SubmitRequest();
	}

	void OnStartFinished(HTTPRequest request, HttpResponse response)
	{
		if (State != ConnectionState3.Connecting)
			return;
		string reason = ErrorOf("Start", request, response);
		if (reason == null)
		{
			IDictionary<string, object> json = ConnectionContext.JsonEncoder.Decode(response.Text);
			if (json != null && json.TryGetValue("Response", out object answer) && "started".Equals(answer))
			{
				Started();
				ConnectionContext.TransportStarted();
				return;
			}
			reason = "Start - Unexpected response: " + response.Text;
		}
		ConnectionContext.Error(reason);
	}

	void Started()
	{
		State = ConnectionState3.Started;
		OnTransportReset();
	}

	/// <summary>Ends the connection on the server: the abort request, then the transport lets go of its resources.</summary>
	public void Abort()
	{
		if (State == ConnectionState3.Closing || State == ConnectionState3.Closed)
			return;
		State = ConnectionState3.Closing;
		CloseTransport();
	}

	public virtual void CloseTransport()
	{
		var request = new HTTPRequest(ConnectionContext.BuildUri(ConnectionMode.Abort, this), RequestFlags.Post, true, true, (req, resp) => AbortFinished());
		ConnectionContext.PrepareRequest(request, ConnectionMode.Abort);
		request.SubmitRequest();
	}

	public void AbortFinished()
	{
		OnSocketReleased();
		State = ConnectionState3.Closed;
	}

	/// <summary>Parses a message of the server; null when it is no JSON object.</summary>
	public static ConnectionResult Parse(JsonServiceBase encoder, string json)
	{
		IDictionary<string, object> message = string.IsNullOrEmpty(json) ? null : encoder.Decode(json);
		if (message == null)
		{
			HttpManager.ActiveLogger.Warning("SignalR", "Not a message: " + json);
			return null;
		}
		ConnectionResult result = message.Count == 0 ? new ChannelSession()
			: message.ContainsKey("P") ? new ProgressPacket()
			: message.ContainsKey("E") ? new ServerResponse()
			: message.ContainsKey("I") ? new ChatResponse()
			: (ConnectionResult)new RetryHint();
		result.Parse(message);
		return result;
	}

	public static ConnectionResult ParseMessage(JsonServiceBase encoder, string json) => Parse(encoder, json);

	/// <summary>Why a request of the protocol failed, or null when the server answered it.</summary>
	internal static string ErrorOf(string what, HTTPRequest request, HttpResponse response)
	{
		switch (request.State)
		{
			case RequestState.Finished:
				return response.IsSuccess ? null : string.Format("{0} - Request Finished Successfully, but the server sent an error. Status Code: {1}-{2} Message: {3}",
					what, response.StatusCode, response.ReasonPhrase, response.Text);
			case RequestState.Error:
				return what + " - Request Finished with Error! " + (request.RequestException != null ? request.RequestException.Message : "No Exception");
			default:
				return what + " - Request " + request.State;
		}
	}
}
