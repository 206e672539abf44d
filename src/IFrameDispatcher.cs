/// <summary>
/// A response that keeps its connection after an upgrade (WebSocket, Server-Sent Events): HttpManager delivers its
/// events on the main thread until it is closed. BFALGBCBCKC is the name WebSocketConnection implements.
/// </summary>
public interface IFrameDispatcher
{
    bool IsClosed { get; }

    void HandleEvents() => BFALGBCBCKC();

    void BFALGBCBCKC()
    {
    }
}
