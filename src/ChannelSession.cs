/// <summary>
/// Implements ConnectionResult explicitly as a keep-alive message whose Parse ignores its payload.
/// </summary>
public sealed class ChannelSession : ConnectionResult
{
    void ConnectionResult.Parse(object payload)
    {
    }
    MessageKind ConnectionResult.Kind => MessageKind.KeepAlive;
}
