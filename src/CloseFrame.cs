/*
 * Builds a close frame whose payload is a big-endian two-byte status code followed by the UTF-8
 * reason, or has no payload when constructed without arguments.
 */
using System;
using System.IO;
using System.Text;
public sealed class CloseFrame : WebSocketFrame
{
    public override FrameOpcode Opcode
    {
        get
        {
            return FrameOpcode.ConnectionClose;
        }
    }
    public CloseFrame(ushort code, string reason) : base(BuildPayload(code, reason))
    {
    }
    public CloseFrame() : base((byte[])null)
    {
    }
    private static byte[] BuildPayload(ushort code, string reason)
    {
        int a = Encoding.UTF8.GetByteCount(reason);
        using (var k = new MemoryStream(2 + a))
        {
            byte[] b = BitConverter.GetBytes(code);
            // Reversing on little-endian hosts puts the high byte first, so code 1000 (0x03E8) is
            // written as 03 E8.
            if (BitConverter.IsLittleEndian) { Array.Reverse(b, 0, b.Length); }
            k.Write(b, 0, b.Length);
            b = Encoding.UTF8.GetBytes(reason);
            k.Write(b, 0, b.Length);
            return k.ToArray();
        }
    }
}
