/// <summary>The states of a SignalR connection (ConnectionOptions).</summary>
public enum ConnectionState2
{
	Initial,
	Authenticating,
	Negotiating,
	Connecting,
	Connected,
	Reconnecting,
	Closed
}

/// <summary>The states of a SignalR transport (IConnectionOwner).</summary>
public enum ConnectionState3
{
	Initial,
	Connecting,
	Reconnecting,
	Started,
	Closing,
	Closed
}

/// <summary>The requests of the SignalR protocol; each one's name in lower case is its path.</summary>
public enum ConnectionMode
{
	Negotiate,
	Connect,
	Start,
	Poll,
	Send,
	Reconnect,
	Abort,
	Ping
}

public enum TransportType
{
	WebSocket,
	ServerSentEvents,
	LongPoll
}

public enum MessageKind
{
	KeepAlive,
	Data,
	Multiple,
	Result,
	Failure,
	MethodCall,
	Progress
}

public delegate void ConnectionEventHandler(ConnectionOptions connection);
public delegate void ObjectEventHandler(ConnectionOptions connection, object data);
public delegate void StringEventHandler(ConnectionOptions connection, string error);
public delegate void StateChangedHandler2(ConnectionOptions connection, ConnectionState2 oldState, ConnectionState2 newState);

public delegate void TypedHandler(CallSite hub, ConfigDocument message);
public delegate void Handler(CallSite hub, InvocationFrame frame, ChatResponse result);
public delegate void RetryPolicy(CallSite hub, InvocationFrame frame, ServerResponse error);
public delegate void CallOptions(CallSite hub, InvocationFrame frame, ProgressPacket progress);

public delegate void AuthSucceededHandler(AuthenticationBase provider);
public delegate void AuthFailedHandler(AuthenticationBase provider, string reason);

/// <summary>
/// A message from a SignalR server. Implementers name its kind Type or Kind; each implements one, and the other reaches it.
/// </summary>
public interface ConnectionResult
{
	MessageKind Type => Kind;

	MessageKind Kind => Type;

	void Parse(object data);
}

/// <summary>A server message that answers one hub call: implementers name its id ChatId, Id or Identifier.</summary>
public interface IServerMessage
{
	ulong ChatId => Id;

	ulong Id => Identifier;

	ulong Identifier => ChatId;
}

/// <summary>Authenticates a SignalR connection before it negotiates, and prepares each of its requests.</summary>
public interface AuthenticationBase
{
	event AuthSucceededHandler AuthenticationSucceeded;

	event AuthFailedHandler AuthenticationFailed;

	bool RequiresPassword { get; }

	void StartAuthentication();

	void PrepareAuthentication();

	void PrepareRequest(HTTPRequest request, ConnectionMode mode);
}
