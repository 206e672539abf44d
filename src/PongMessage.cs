/// <summary>
/// Pong frame built from the payload of a given frame, reporting the Pong opcode.
/// </summary>
public sealed class PongMessage : WebSocketFrame {
    public override FrameOpcode Opcode => FrameOpcode.Pong;

    public PongMessage(WebSocketFrame2 message) : base(message.Payload) {}
    public override FrameOpcode GetDefaultOpcode() => (FrameOpcode) 251;
}
