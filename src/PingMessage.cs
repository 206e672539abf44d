/*
 * Ping frame whose payload is the given text message encoded as UTF-8 bytes.
 */
using System.Text;

public sealed class PingMessage : WebSocketFrame {
    public override FrameOpcode Opcode => FrameOpcode.Ping;

    public PingMessage(string message) : base(Encoding.UTF8.GetBytes(message)) {}
}
