using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// A connection to a classic SignalR server (protocol 1.5): to its hubs, or to a persistent connection when it has
/// none. Open authenticates when the provider needs it, negotiates, and connects over WebSockets, then Server-Sent
/// Events, then long polling, each tried when the one before fails; the transport's start request makes it
/// Connected. Messages reach the hubs (method calls, results, errors, progress) or OnNonHubMessage. A lost
/// connection (an error, no keep-alive in time, or the server's request) reconnects until the disconnect timeout.
/// </summary>
public sealed class ConnectionOptions : EngineBase
{
	public const string ClientProtocol = "1.5";

	public Uri Uri { get; private set; }

	public CallSite[] Hubs { get; private set; }

	public ConnectionState2 State { get; private set; }

	public NegotiationData NegotiationResult { get; private set; }

	public IConnectionOwner Transport { get; private set; }

	public AuthenticationBase AuthenticationProvider { get; set; }

	public JsonServiceBase JsonEncoder { get; set; }

	/// <summary>Time between two ping requests while connected.</summary>
	public TimeSpan PingInterval { get; set; }

	public event ConnectionEventHandler OnConnected;

	public event ObjectEventHandler OnNonHubMessage;

	public event StateChangedHandler2 OnStateChanged;

	public event StringEventHandler OnError;

	string messageId, groupsToken;
	ulong invocationId;
	DateTime lastMessage, lastPing, reconnectStarted, reconnectAt;

	public ConnectionOptions(Uri uri) : this(uri, new CallSite[0])
	{
	}

	public ConnectionOptions(Uri uri, params CallSite[] hubs)
	{
		Uri = uri;
		Hubs = hubs;
		foreach (CallSite hub in hubs)
			hub.Connection = this;
		JsonEncoder = new JsonCodec2();
		PingInterval = TimeSpan.FromMinutes(5);
	}

	public void Open()
	{
		if (State != ConnectionState2.Initial && State != ConnectionState2.Closed)
			return;
		messageId = groupsToken = null;
		HttpManager.Cookies.Subscribe(this);
		if (AuthenticationProvider != null)
		{
			AuthenticationProvider.PrepareAuthentication();
			if (AuthenticationProvider.RequiresPassword)
			{
				SetState(ConnectionState2.Authenticating);
				AuthenticationProvider.AuthenticationSucceeded += OnAuthenticationSucceeded;
				AuthenticationProvider.AuthenticationFailed += OnAuthenticationFailed;
				AuthenticationProvider.StartAuthentication();
				return;
			}
		}
		Negotiate();
	}

	void OnAuthenticationSucceeded(AuthenticationBase provider)
	{
		provider.AuthenticationSucceeded -= OnAuthenticationSucceeded;
		provider.AuthenticationFailed -= OnAuthenticationFailed;
		if (State == ConnectionState2.Authenticating)
			Negotiate();
	}

	void OnAuthenticationFailed(AuthenticationBase provider, string reason)
	{
		provider.AuthenticationSucceeded -= OnAuthenticationSucceeded;
		provider.AuthenticationFailed -= OnAuthenticationFailed;
		Error("Authentication failed: " + reason);
	}

	void Negotiate()
	{
		SetState(ConnectionState2.Negotiating);
		var request = new HTTPRequest(BuildUri(ConnectionMode.Negotiate, null), RequestFlags.Get, true, true, OnNegotiated);
		PrepareRequest(request, ConnectionMode.Negotiate);
		request.SubmitRequest();
	}

	void OnNegotiated(HTTPRequest request, HttpResponse response)
	{
		if (State != ConnectionState2.Negotiating)
			return;
		string reason = IConnectionOwner.ErrorOf("Negotiate", request, response);
		IDictionary<string, object> json = reason == null ? JsonEncoder.Decode(response.Text) : null;
		if (json == null)
		{
			Error(reason ?? "Negotiate - Not a negotiation answer: " + response.Text);
			return;
		}
		NegotiationResult = NegotiationData.Parse(json);
		if (NegotiationResult.ProtocolVersion != ClientProtocol)
		{
			Error("Negotiate - The server's protocol version " + NegotiationResult.ProtocolVersion + " is not " + ClientProtocol);
			return;
		}
		StartTransport(NegotiationResult.TryWebSockets ? TransportType.WebSocket : TransportType.ServerSentEvents);
	}

	void StartTransport(TransportType type)
	{
		Transport = type == TransportType.WebSocket ? new WebSocketTransport2(this)
			: type == TransportType.ServerSentEvents ? new ServerSentEventsTransport(this)
			: (IConnectionOwner)new LongPollingTransport(this);
		SetState(ConnectionState2.Connecting);
		Transport.StartTransport();
	}

	/// <summary>The transport's start request was answered.</summary>
	internal void TransportStarted()
	{
		lastMessage = lastPing = DateTime.UtcNow;
		SetState(ConnectionState2.Connected);
		if (OnConnected != null)
			try
			{
				OnConnected(this);
			}
			catch (Exception ex)
			{
				HttpManager.ActiveLogger.Exception("SignalR Connection", "OnConnected", ex);
			}
	}

	internal void TransportReconnected()
	{
		lastMessage = DateTime.UtcNow;
		SetState(ConnectionState2.Connected);
	}

	/// <summary>Ends the connection: the transport sends the abort request and lets go of its resources.</summary>
	public void Close()
	{
		if (State == ConnectionState2.Closed)
			return;
		HttpManager.Cookies.Unsubscribe(this);
		if (Transport != null)
			Transport.Abort();
		Transport = null;
		SetState(ConnectionState2.Closed);
	}

	/// <summary>An error of a request or a transport: a transport that cannot connect gives way to the next one, a lost connection reconnects.</summary>
	public void Error(string reason)
	{
		if (State == ConnectionState2.Closed)
			return;
		HttpManager.ActiveLogger.Error("SignalR Connection", reason);
		if (OnError != null)
			try
			{
				OnError(this, reason);
			}
			catch (Exception ex)
			{
				HttpManager.ActiveLogger.Exception("SignalR Connection", "OnError", ex);
			}
		switch (State)
		{
			case ConnectionState2.Connecting:
				if (Transport.TransportType == TransportType.LongPoll)
					Close();
				else
				{
					Transport.OnTransportStopped();
					StartTransport(Transport.TransportType == TransportType.WebSocket ? TransportType.ServerSentEvents : TransportType.LongPoll);
				}
				break;
			case ConnectionState2.Connected:
				Reconnect();
				break;
			case ConnectionState2.Reconnecting:
				reconnectAt = DateTime.UtcNow.AddSeconds(1);
				break;
			default:
				Close();
				break;
		}
	}

	void Reconnect()
	{
		if (State != ConnectionState2.Reconnecting)
		{
			reconnectStarted = DateTime.UtcNow;
			SetState(ConnectionState2.Reconnecting);
		}
		reconnectAt = DateTime.MaxValue;
		Transport.OnTransportStopped();
		Transport.State = ConnectionState3.Reconnecting;
		Transport.StartTransport();
	}

	/// <summary>A message of the server, from the transport.</summary>
	public void OnMessage(ConnectionResult message)
	{
		if (State == ConnectionState2.Closed)
			return;
		lastMessage = DateTime.UtcNow;
		try
		{
			switch (message.Type)
			{
				case MessageKind.Multiple:
					var frame = (RetryHint)message;
					messageId = frame.MessageId ?? messageId;
					groupsToken = frame.GroupsToken ?? groupsToken;
					foreach (ConnectionResult item in frame.Data)
						OnMessage(item);
					if (frame.ShouldReconnect && State == ConnectionState2.Connected)
						Reconnect();
					break;
				case MessageKind.MethodCall:
					var call = (ConfigDocument)message;
					CallSite hub = Hubs.FirstOrDefault(h => string.Equals(h.Name, call.Host, StringComparison.OrdinalIgnoreCase));
					if (hub != null)
						hub.OnMethodCall(call);
					else
						HttpManager.ActiveLogger.Warning("SignalR Connection", "No hub named " + call.Host);
					break;
				case MessageKind.Data:
					OnNonHubMessage?.Invoke(this, ((ValueHolder)message).Current);
					break;
				case MessageKind.Result:
				case MessageKind.Failure:
				case MessageKind.Progress:
					if (!Hubs.Any(h => h.OnResult(message)))
						HttpManager.ActiveLogger.Warning("SignalR Connection", "No call waits for the answer " + ((IServerMessage)message).ChatId);
					break;
			}
		}
		catch (Exception ex)
		{
			HttpManager.ActiveLogger.Exception("SignalR Connection", "OnMessage", ex);
		}
	}

	internal ulong NextInvocationId() => invocationId++;

	/// <summary>Sends a message as JSON through the transport; false when not connected.</summary>
	internal bool Send(object message)
	{
		if (State != ConnectionState2.Connected)
			return false;
		Transport.Send(JsonEncoder.Encode(message));
		return true;
	}

	/// <summary>The URI of a request of the protocol: {Uri}/{mode}?transport=...&amp;clientProtocol=1.5&amp;connectionToken=...</summary>
	public Uri BuildUri(ConnectionMode mode, IConnectionOwner transport)
	{
		var uri = new StringBuilder(Uri.GetLeftPart(UriPartial.Path).TrimEnd('/')).Append('/').Append(mode.ToString().ToLowerInvariant());
		var query = new List<string>();
		if (mode != ConnectionMode.Ping)
		{
			if (transport != null)
				query.Add("transport=" + transport.Name);
			query.Add("clientProtocol=" + ClientProtocol);
			if (NegotiationResult != null && mode != ConnectionMode.Negotiate)
				query.Add("connectionToken=" + Uri.EscapeDataString(NegotiationResult.ConnectionToken));
			if (Hubs.Length > 0)
				query.Add("connectionData=" + Uri.EscapeDataString(JsonEncoder.Encode(Hubs.Select(h => new Dictionary<string, object> { { "Name", h.Name } }).ToList())));
			if (mode == ConnectionMode.Poll || mode == ConnectionMode.Reconnect)
			{
				if (messageId != null)
					query.Add("messageId=" + Uri.EscapeDataString(messageId));
				if (groupsToken != null)
					query.Add("groupsToken=" + Uri.EscapeDataString(groupsToken));
			}
		}
		string query0 = Uri.Query.TrimStart('?');
		if (query0.Length > 0)
			query.Add(query0);
		query.Add("_=" + DateTime.UtcNow.Ticks);
		var result = new UriBuilder(uri.ToString()) { Query = string.Join("&", query) };
		if (transport != null && transport.TransportType == TransportType.WebSocket && (mode == ConnectionMode.Connect || mode == ConnectionMode.Reconnect))
			result.Scheme = Uri.Scheme == "https" ? "wss" : "ws";
		return result.Uri;
	}

	/// <summary>Lets the authentication provider prepare a request of the protocol (its headers).</summary>
	public void PrepareRequest(HTTPRequest request, ConnectionMode mode)
	{
		if (AuthenticationProvider != null)
			AuthenticationProvider.PrepareRequest(request, mode);
	}

	void SetState(ConnectionState2 state)
	{
		ConnectionState2 old = State;
		if (old == state)
			return;
		State = state;
		if (OnStateChanged != null)
			try
			{
				OnStateChanged(this, old, state);
			}
			catch (Exception ex)
			{
				HttpManager.ActiveLogger.Exception("SignalR Connection", "OnStateChanged", ex);
			}
	}

	/// <summary>The heartbeat: keep-alive and ping while connected, reconnect attempts until the disconnect timeout.</summary>
	void EngineBase.LBCOOGPJBAN(TimeSpan elapsed)
	{
		DateTime now = DateTime.UtcNow;
		if (State == ConnectionState2.Connected)
		{
			TimeSpan? keepAlive = NegotiationResult.KeepAliveTimeout;
			if (Transport.SupportsKeepAlive && keepAlive.HasValue && now - lastMessage > keepAlive.Value)
			{
				HttpManager.ActiveLogger.Warning("SignalR Connection", "No message within the keep-alive timeout");
				Reconnect();
			}
			else if (now - lastPing > PingInterval)
				Ping();
		}
		else if (State == ConnectionState2.Reconnecting)
		{
			if (now - reconnectStarted > NegotiationResult.DisconnectTimeout)
			{
				Error("Reconnect - No connection within the disconnect timeout");
				Close();
			}
			else if (now >= reconnectAt)
				Reconnect();
		}
	}

	void Ping()
	{
		lastPing = DateTime.UtcNow;
		var request = new HTTPRequest(BuildUri(ConnectionMode.Ping, null), RequestFlags.Get, true, true, (req, resp) =>
		{
			string reason = IConnectionOwner.ErrorOf("Ping", req, resp);
			if (reason != null)
				Error(reason);
		});
		PrepareRequest(request, ConnectionMode.Ping);
		request.SubmitRequest();
	}
}
