/*
 * Builds masked WebSocket frames as raw bytes, following the RFC 6455 frame layout. WebSocketFrame
 * holds a slice of a byte array, given by an offset and a length, plus a final-fragment flag.
 * Encode turns that slice into a header, a random masking key and the masked payload. Subclasses
 * override Opcode, which Encode writes into the first header byte.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class WebSocketFrame : FrameBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool isFinal;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte[] data;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ulong offset;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ulong length;

	public WebSocketFrame(byte[] data)
		: this(data, 0uL, (ulong)((data != null) ? data.Length : 0), isFinal: true)
	{
	}

	public virtual byte[] Encode()
	{
		// Constructors set Length to 0 for null data, so the shared empty array means the loop
		// writes no payload.
		if (Data == null)
		{
			Data = EmptyData;
		}
		using MemoryStream memoryStream = new MemoryStream((int)Length + 9);
		// 0x80 is the FIN bit for the last fragment, and the low bits carry the opcode.
		byte b = (byte)(IsFinal ? 128 : 0);
		memoryStream.WriteByte((byte)(b | (uint)Opcode));
		if (Length < 126)
		{
			// 0x80 sets the mask bit, and lengths below 126 fit in the low seven bits.
			memoryStream.WriteByte((byte)(0x80u | (uint)Length));
		}
		else if (Length <= 65535)
		{
			// 254 is the mask bit plus marker 126, followed by a 16-bit big-endian length; 300
			// gives 254, 0x01, 0x2C.
			memoryStream.WriteByte(254);
			byte[] array = BitConverter.GetBytes((ushort)Length);
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(array, 0, array.Length);
			}
			memoryStream.Write(array, 0, array.Length);
		}
		else
		{
			// 255 is the mask bit plus marker 127, followed by an eight-byte big-endian length.
			memoryStream.WriteByte(byte.MaxValue);
			byte[] array2 = BitConverter.GetBytes(Length);
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(array2, 0, array2.Length);
			}
			memoryStream.Write(array2, 0, array2.Length);
		}
		byte[] array3 = new byte[4];
		using (RandomNumberGenerator random = RandomNumberGenerator.Create())
		{
			random.GetBytes(array3);
		}
		memoryStream.Write(array3, 0, array3.Length);
		for (long num = (long)Offset; num < (long)(Offset + Length); num++)
		{
			// The key index counts from the slice start, so Data[Offset] always uses key byte 0.
			memoryStream.WriteByte((byte)(Data[num] ^ array3[(num - (long)Offset) % 4]));
		}
		return memoryStream.ToArray();
	}

	public virtual FrameOpcode Opcode
	{
		get
		{
			return FrameOpcode.Binary;
		}
	}

	public virtual FrameOpcode GetDefaultOpcode() => Opcode;

	/// <summary>
	/// Offset and Length are stored as given, and Encode reads Data[Offset] through
	/// Data[Offset+Length-1].
	/// </summary>
	public WebSocketFrame(byte[] data, ulong offset, ulong length, bool isFinal)
	{
		Data = data;
		Offset = offset;
		Length = length;
		IsFinal = isFinal;
	}

	protected ulong Offset
	{
		get
		{
			return offset;
		}
		set
		{
			offset = value;
		}
	}

	protected byte[] Data
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}

	private static readonly byte[] EmptyData = new byte[0];

	public WebSocketFrame(byte[] data, bool isFinal)
		: this(data, 0uL, (ulong)((data != null) ? data.Length : 0), isFinal)
	{
	}

	public bool IsFinal
	{
		get
		{
			return isFinal;
		}
		protected set
		{
			isFinal = value;
		}
	}

	protected ulong Length
	{
		get
		{
			return length;
		}
		set
		{
			length = value;
		}
	}
}
public sealed class TextFrame : WebSocketFrame
{
	public TextFrame(string text)
		: base(Encoding.UTF8.GetBytes(text))
	{
	}

	public override FrameOpcode Opcode
	{
		get
		{
			return FrameOpcode.Text;
		}
	}
}
public sealed class BinaryFrame : WebSocketFrame
{
	public BinaryFrame(byte[] data, ulong offset, ulong length, bool isFinal)
		: base(data, offset, length, isFinal)
	{
	}

	public BinaryFrame(byte[] data, bool isFinal)
		: base(data, 0uL, (ulong)data.Length, isFinal)
	{
	}

	public override FrameOpcode Opcode
	{
		get
		{
			return FrameOpcode.Continuation;
		}
	}
}
