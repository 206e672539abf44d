/// <summary>Engine.IO packet types (the first digit of a packet).</summary>
public enum EngineIoPacketType
{
    Unknown = -1,
    Open = 0,
    Close = 1,
    Ping = 2,
    Pong = 3,
    Message = 4,
    Upgrade = 5,
    Noop = 6
}

/// <summary>Socket.IO packet types (the second digit of a message packet).</summary>
public enum PacketType
{
    Unknown = -1,
    Connect = 0,
    Disconnect = 1,
    Event = 2,
    Ack = 3,
    Error = 4,
    BinaryEvent = 5,
    BinaryAck = 6
}

/// <summary>States of a Socket.IO transport.</summary>
public enum TransportState
{
    Connecting,
    Opening,
    Open,
    Closed,
    Paused,
    Disconnected,
    Upgrading,
    Closing,
    Reconnecting,
    Probing,
    Ready,
    Pausing
}

/// <summary>Socket.IO error codes (the server's codes first).</summary>
public enum ErrorCode
{
    UnknownTransport,
    UnknownSid,
    BadHandshakeMethod,
    BadRequest,
    Internal,
    User,
    Custom,
    Transport,
    Unknown,
    KeysMissingOrInvalid,
    EmptyKey
}

public delegate void Handler2(Socket socket, Packet packet, params object[] args);

/// <summary>Called with the server's answer to an emitted event.</summary>
public delegate void IAckCallback(Socket socket, Packet packet, params object[] args);

/// <summary>The argument of the "error" event.</summary>
public sealed class ServiceError
{
    public ErrorCode Code { get; private set; }

    public string Message { get; private set; }

    public ServiceError(ErrorCode code, string msg)
    {
        Code = code;
        Message = msg;
    }

    public override string ToString()
    {
        return string.Format("Code: {0} Message: \"{1}\"", Code.ToString(), Message);
    }
}

/// <summary>A Socket.IO transport (long polling or WebSocket) as the manager drives it.</summary>
public interface Transport
{
    TransportState State { get; }

    bool IsRequestInProgress { get; }

    void Open();

    void Poll();

    void Send(Packet packet);

    void Send(System.Collections.Generic.List<Packet> packets);

    void Close();
}

/// <summary>What a manager calls on its sockets.</summary>
public interface IEventEmitter
{
    void Open();

    void Disconnect(bool remove);

    void OnPacket(Packet packet);

    void EmitEvent(PacketType type, params object[] args);

    void EmitEvent(string eventName, params object[] args);

    void EmitError(ErrorCode code, string msg);
}

/// <summary>What sockets and transports call on their manager.</summary>
public interface IManagerHost
{
    bool OnTransportConnected(Transport transport);

    void OnTransportError(Transport transport, string err);

    void OnPacket(Packet packet);

    void SendPacket(Packet packet);

    void Remove(Socket socket);

    void Close(bool removeSockets);

    void TryToReconnect();

    void Emit(string eventName, params object[] args);

    void EmitEvent(string eventName, params object[] args);

    void EmitEvent(PacketType type, params object[] args);

    void EmitError(ErrorCode errCode, string msg);

    void RemoveSocket(Socket socket) => Remove(socket);

    void OnError(ErrorCode errCode, string msg) => EmitError(errCode, msg);

    bool OnTransportProbed(Transport transport) => OnTransportConnected(transport);
}
