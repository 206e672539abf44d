public sealed class ChannelSession : ConnectionResult
{
    void ConnectionResult.NNLEDCNPJDA(object payload)
    {
    }
    MessageKind ConnectionResult.Kind => MessageKind.KeepAlive;
}
