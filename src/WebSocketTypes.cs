/// <summary>WebSocket frame opcodes (RFC 6455).</summary>
public enum FrameOpcode : byte
{
    Continuation = 0x0,
    Text = 0x1,
    Binary = 0x2,
    ConnectionClose = 0x8,
    Ping = 0x9,
    Pong = 0xA
}

/// <summary>A frame the client can send.</summary>
public interface FrameBase
{
    FrameOpcode Opcode { get; }

    byte[] Encode();
}

public delegate void OpenHandler(WebSocket2 webSocket);

public delegate void MessageHandler(WebSocket2 webSocket, string message);

public delegate void BinaryHandler(WebSocket2 webSocket, byte[] data);

public delegate void CloseHandler(WebSocket2 webSocket, ushort code, string message);

public delegate void ClosedHandler(WebSocket2 webSocket, System.Exception ex);

public delegate void LogHandler(WebSocket2 webSocket, string reason);

public delegate void DataHandler(WebSocket2 webSocket, WebSocketFrame2 frame);
