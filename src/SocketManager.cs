/*
 * Manages one server connection shared by several namespace sockets. Open2 starts a handshake,
 * then opens a WebSocket transport if the handshake lists that upgrade, or a polling transport if
 * it does not. Update moves the state machine forward: it enforces the opening timeout, runs
 * scheduled reconnects, polls the open transport, flushes queued packets and keeps the ping/pong
 * heartbeat. While the connection is not usable, packets are copied into an offline queue.
 * Failures go through TryToReconnect, which closes without dropping sockets, schedules a
 * randomized delay and enters Reconnecting. Manager-level events are sent through the "/" socket.
 */
using System;
public sealed class SocketManager: EngineBase, IManagerHost {

	public const int ProtocolVersion = 4;

	private ConnectionState state;

	private int nextIdCounter;

	private System.Collections.Generic.List<Packet> offlinePackets;

	private DateTime reconnectAt;

	private DateTime connectionStarted;
	
	/// <summary>
	/// Runs only from Initial, Closed or Reconnecting, so a second call while Opening or Open does
	/// nothing.
	/// </summary>
	public void Open2() {
		if (State != ConnectionState.Initial && State != ConnectionState.Closed && State != ConnectionState.Reconnecting) {
			return;
		}
		
		HttpManager.ActiveLogger.Information("SocketManager", "Opening");
		
		// Clearing reconnectAt stops Update's Reconnecting branch from calling Open2 again while
		// this attempt runs.
		reconnectAt = DateTime.MinValue;
		
		Engine = new SocketHandshake(this);
		Engine.OnConnected = ((handshake) => {
			CreateTransport();
		});
		
		Engine.OnFailed = ((handshake, error) => {
			((IManagerHost)this).EmitError(ErrorCode.Internal, error);
			((IManagerHost)this).TryToReconnect();
		});
		Engine.Start();
		
		((IManagerHost)this).EmitEvent("connecting", new object[0]);
		State = ConnectionState.Opening;
		// Update compares this start time against Options.Timeout while the state is Opening.
		connectionStarted = DateTime.UtcNow;
		HttpManager.Cookies.Subscribe(this);
		// Creates the root socket, because EmitEvent reports manager events only through "/".
		GetNamespace("/");
	}

	/// <summary>
	/// Returns false unless the manager is Opening. PreviousState is Reconnecting here only when
	/// Open2 was entered from a scheduled reconnect.
	/// </summary>
	bool IManagerHost.OnTransportConnected(Transport transport) {
		if (State != ConnectionState.Opening) {
			return false;
		}
		if (PreviousState == ConnectionState.Reconnecting) {
			((IManagerHost)this).EmitEvent("reconnect", new object[0]);
		}
		State = ConnectionState.Open;
		// A fresh pong time means a lastPingSent left over from the earlier connection cannot
		// trigger the ping-timeout check.
		lastPongReceived = DateTime.UtcNow;
		ReconnectAttempts = 0;
		SendOfflinePackets();
		HttpManager.ActiveLogger.Information("SocketManager", "Open");
		return true;
	}

	public static ICodec DefaultParser = new ListTextConverter();

	void IManagerHost.OnPacket(Packet packet) {
		if (State == ConnectionState.Closed) {
			return;
		}
		// Pings get a pong reply and pongs refresh the heartbeat time. Both are still routed to
		// their namespace socket below.
		switch (packet.EngineType) {
		case EngineIoPacketType.Ping:
			((IManagerHost)this).SendPacket(new Packet(EngineIoPacketType.Pong, PacketType.Unknown, "/", string.Empty, 0, 0));
			break;
		case EngineIoPacketType.Pong:
			lastPongReceived = DateTime.UtcNow;
			break;
		}
		
		Socket socket = null;
		if (namespaces.TryGetValue(packet.Namespace, out socket)) {
			((IEventEmitter)socket).OnPacket(packet);
		} else {
			HttpManager.ActiveLogger.Warning("SocketManager", "Namespace \"" + packet.Namespace + "\" not found!");
		}
	}

	void IManagerHost.SendPacket(Packet packet) {
		Transport transport = GetTransport();
		// GetTransport returns null when the manager is not Open or a request is in progress. The
		// packet is then copied into the offline queue. A send that throws is reported as an error
		// and is not queued.
		if (transport != null) {
			try {
				transport.Send(packet);
			} catch (Exception ex) {
				((IManagerHost)this).EmitError(ErrorCode.Internal, ex.Message + " " + ex.StackTrace);
			}
		} else {
			if (offlinePackets == null) {
				offlinePackets = new System.Collections.Generic.List<Packet>();
			}
			offlinePackets.Add(packet.Clone());
		}
	}

	private System.Collections.Generic.Dictionary<string, Socket> namespaces = new System.Collections.Generic.Dictionary<string, Socket>();

	private System.Collections.Generic.List<Socket> sockets = new System.Collections.Generic.List<Socket>();

	private DateTime lastHeartbeat = DateTime.MinValue;

	private DateTime lastPongReceived = DateTime.MinValue;

	private DateTime lastPingSent = DateTime.MinValue;

	public SocketManager(Uri uri, ManagerOptions options)
	{
		Uri = uri;
		Options = options;
		State = ConnectionState.Initial;
		PreviousState = ConnectionState.Initial;
		Parser = DefaultParser;
	}

	public void Close() {
		((IManagerHost)this).Close(true);
	}

	internal uint TimestampMs { get { return (uint)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds); } }

	void IManagerHost.Emit(string eventName, params object[] args) {
		for (int i = 0; i < sockets.Count; i++) {
			((IEventEmitter)sockets[i]).EmitEvent(eventName, args);
		}
	}

	private void CreateTransport() {
		// The handshake's upgrade list must contain exactly "websocket" to pick WebSocket. Any
		// other list falls back to polling.
		bool useWebSocket = Engine.Upgrades.Contains("websocket");
		if (useWebSocket) {
			ActiveTransport = new WebSocketTransport(this);
		} else {
			ActiveTransport = new PollingTransport(this);
		}
		ActiveTransport.Open();
	}

	public ulong Sequence { get; internal set; }

	public void Emit(string eventName, params object[] args) {
		for (int i = 0; i < sockets.Count; i++) {
			sockets[i].Emit(eventName, args);
		}
	}

	public ICodec Parser { get; set; }

	public ICodec Encoder { get { return Parser; } }

	/// <summary>
	/// Creates the socket on first use, registers it in both the dictionary and the list, and opens
	/// it. Later calls return the same instance.
	/// </summary>
	public Socket GetNamespace(string nsp) {
		if (string.IsNullOrEmpty(nsp)) {
			throw new ArgumentNullException("Namespace parameter is null or empty!");
		}
		Socket socket = null;
		if (!namespaces.TryGetValue(nsp, out socket)) {
			socket = new Socket(nsp, this);
			namespaces.Add(nsp, socket);
			sockets.Add(socket);
			((IEventEmitter)socket).Open();
		}
		return socket;
	}

	public Socket GetNamespace()
	{
		return GetNamespace("/");
	}

	/// <summary>
	/// Each read increments the counter atomically, so the first id is 1.
	/// </summary>
	internal int NextId { get { return System.Threading.Interlocked.Increment(ref nextIdCounter); } }

	void IManagerHost.OnTransportError(Transport transport, string error) {
		((IManagerHost)this).EmitError(ErrorCode.Internal, error);
		// A WebSocket that fails while still connecting is replaced by polling without counting a
		// reconnect attempt. A polling failure at this stage, or any error on an established
		// transport, leads to a reconnect.
		if (transport.State == TransportState.Connecting || transport.State == TransportState.Opening) {
			if (transport is WebSocketTransport) {
				transport.Close();
				ActiveTransport = new PollingTransport(this);
				ActiveTransport.Open();
			} else {
				((IManagerHost)this).TryToReconnect();
			}
		} else {
			transport.Close();
			((IManagerHost)this).TryToReconnect();
		}
	}

	public Uri Uri { get; private set; }

	internal ConnectionState PreviousState { get; private set; }

	public int ReconnectAttempts { get; private set; }

	public SocketManager(Uri uri) : this(uri, new ManagerOptions()) {
	}

	void IManagerHost.Remove(Socket socket) {
		namespaces.Remove(socket.NamespaceName);
		sockets.Remove(socket);
	}

	/// <summary>
	/// Returning null during an in-flight request makes callers queue packets instead of sending
	/// them alongside it.
	/// </summary>
	private Transport GetTransport() {
		if (State != ConnectionState.Open) {
			return null;
		}
		return ActiveTransport.IsRequestInProgress ? null : ActiveTransport;
	}

	void EngineBase.Update(TimeSpan elapsed) {
		switch (State) {
		case ConnectionState.Opening:
			// For example, with a Timeout of 20 seconds, the first Update 20 or more seconds after
			// Open2 reports the timeout and starts a reconnect.
			if (DateTime.UtcNow - connectionStarted >= Options.Timeout) {
				((IManagerHost)this).EmitEvent("connect_error", new object[0]);
				((IManagerHost)this).EmitEvent("connect_timeout", new object[0]);
				((IManagerHost)this).TryToReconnect();
			}
			break;
		case ConnectionState.Reconnecting:
			// DateTime.MinValue means no reconnect is scheduled.
			if (reconnectAt != DateTime.MinValue && DateTime.UtcNow >= reconnectAt) {
				((IManagerHost)this).EmitEvent("reconnect_attempt", new object[0]);
				((IManagerHost)this).EmitEvent("reconnecting", new object[0]);
				Open2();
			}
			break;
		case ConnectionState.Open:
			Transport transport = null;
			if (ActiveTransport != null && ActiveTransport.State == TransportState.Open) {
				transport = ActiveTransport;
			}
			if (transport == null || transport.State != TransportState.Open) {
				return;
			}
			transport.Poll();
			SendOfflinePackets();
			// The first tick after opening only starts the heartbeat clock and sends no ping yet.
			if (lastHeartbeat == DateTime.MinValue) {
				lastHeartbeat = DateTime.UtcNow;
				return;
			}
			// If PingInterval is 25 seconds, a ping goes out on the first tick more than 25
			// seconds after the last heartbeat.
			if (DateTime.UtcNow - lastHeartbeat > Engine.PingInterval) {
				((IManagerHost)this).SendPacket(new Packet(EngineIoPacketType.Ping, PacketType.Unknown, "/", string.Empty, 0, 0));
				lastHeartbeat = lastPingSent = DateTime.UtcNow;
			}
			// Only a ping that went unanswered for PingTimeout ends the connection.
			if (lastPingSent > lastPongReceived && DateTime.UtcNow - lastPingSent > Engine.PingTimeout) {
				((IManagerHost)this).TryToReconnect();
			}
			break;
		default:
			return;
		}
	}

	public Socket this[string nsp] { get { return GetNamespace(nsp); } }

	public Transport ActiveTransport { get; private set; }

	private void SendOfflinePackets() {
		Transport transport = GetTransport();
		if (offlinePackets != null && offlinePackets.Count > 0 && transport != null) {
			transport.Send(offlinePackets);
			offlinePackets.Clear();
		}
	}

	/// <summary>
	/// With removeSockets true, the while loop ends only if each Disconnect(true) takes its socket
	/// out of the list, for example through Remove. With false, sockets and namespaces are kept so
	/// a reconnect can reopen them.
	/// </summary>
	void IManagerHost.Close(bool removeSockets) {
		if (State == ConnectionState.Closed) {
			return;
		}
		HttpManager.ActiveLogger.Information("SocketManager", "Closing");
		HttpManager.Cookies.Unsubscribe(this);
		if (removeSockets) {
			while (sockets.Count > 0) {
				((IEventEmitter)sockets[sockets.Count - 1]).Disconnect(removeSockets);
			}
		} else {
			for (int i = 0; i < sockets.Count; i++) {
				((IEventEmitter)sockets[i]).Disconnect(removeSockets);
			}
		}
		State = ConnectionState.Closed;
		// Resetting lastHeartbeat makes the next Open phase start the heartbeat clock again.
		lastHeartbeat = DateTime.MinValue;
		if (offlinePackets != null) {
			offlinePackets.Clear();
		}
		if (removeSockets) {
			namespaces.Clear();
		}
		if (Engine != null) {
			Engine.Abort();
		}
		Engine = null;
		if (ActiveTransport != null) {
			ActiveTransport.Close();
		}
		ActiveTransport = null;
	}

	public Socket RootNamespace { get { return GetNamespace(); } }

	/// <summary>
	/// Returns early when already Reconnecting or Closed. With ReconnectionAttempts set to 3,
	/// failures one and two schedule a retry, and failure three emits reconnect_failed and closes.
	/// </summary>
	void IManagerHost.TryToReconnect() {
		if (State == ConnectionState.Reconnecting || State == ConnectionState.Closed) {
			return;
		}
		if (!Options.Reconnection) {
			Close();
			return;
		}
		int attempts;
		ReconnectAttempts = (attempts = ReconnectAttempts + 1);
		if (attempts >= Options.ReconnectionAttempts) {
			((IManagerHost)this).EmitEvent("reconnect_failed", new object[0]);
			Close();
			return;
		}
		Random random = new Random();
		// The base delay grows with each attempt. With a 1000 ms delay, attempt 2 and a factor of
		// 0.5, the delay is 2000, so Random.Next(1000, 3000) gives 1000 to 2999 ms. That value is
		// then capped at ReconnectionDelayMax.
		int delay = (int)(Options.ReconnectionDelay.TotalMilliseconds) * ReconnectAttempts;
		reconnectAt = DateTime.UtcNow + TimeSpan.FromMilliseconds(Math.Min(random.Next((int)(delay - (delay * (Options.RandomizationFactor))), (int)(delay + (delay * (Options.RandomizationFactor)))), (int)Options.ReconnectionDelayMax.TotalMilliseconds));
		((IManagerHost)this).Close(false);
		State = ConnectionState.Reconnecting;
		// The kept sockets are opened again so they follow the next connection.
		for (int i = 0; i < sockets.Count; i++) {
			((IEventEmitter)sockets[i]).Open();
		}
		HttpManager.Cookies.Subscribe(this);
		HttpManager.ActiveLogger.Information("SocketManager", "Reconnecting");
	}

	void IManagerHost.EmitError(ErrorCode code, string message) {
		((IManagerHost)this).EmitEvent(PacketType.Error, new object[] {new ServiceError(code, message)});
	}

	void IManagerHost.EmitEvent(PacketType type, params object[] args) {
		((IManagerHost)this).EmitEvent(EnumNames.GetName(type), args);
	}

	/// <summary>
	/// Events reach only the root socket. They are dropped if "/" has been removed.
	/// </summary>
	void IManagerHost.EmitEvent(string eventName, params object[] args) {
		Socket socket = null;
		if (namespaces.TryGetValue("/", out socket)) {
			((IEventEmitter)socket).EmitEvent(eventName, args);
		}
	}

	public SocketHandshake Engine { get; private set; }

	public ManagerOptions Options { get; private set; }

	public void SetParser(ICodec parser) {
		Parser = parser;
	}

	/// <summary>
	/// Every assignment records the old value in PreviousState, even when the new state is the
	/// same.
	/// </summary>
	public ConnectionState State { get { return state; } private set { PreviousState = state; state = value; } }

	public enum ConnectionState : int {
		Initial = 0,
		Closed = 1,
		Opening = 2,
		Open = 3,
		Reconnecting = 4,
	}
}
