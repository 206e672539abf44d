/*
 * Parses one WebSocket frame from a stream in order: the first byte gives the final-fragment flag
 * and opcode, the second byte gives the mask flag and a 7-bit length, then come any extended
 * length, the masking key and the payload, which is unmasked in place. ConcatenateFrames then
 * merges a fragmented message's payloads into this instance.
 */
using System;
using System.Collections.Generic;
using System.IO;

public sealed class WebSocketFrame2
{
	public ulong PayloadLength
	{
		get;
		private set;
	}

	public FrameOpcode Opcode
	{
		get;
		private set;
	}

	public bool IsMasked
	{
		get;
		private set;
	}

	public bool Fin
	{
		get;
		private set;
	}

	public byte[] Payload
	{
		get;
		private set;
	}

	public byte[] MaskingKey
	{
		get;
		private set;
	}

	internal void ReadFrame(Stream stream)
	{
		byte b = (byte)stream.ReadByte();
		Fin = (b & 0x80) != 0;
		Opcode = (FrameOpcode)(b & 0xFu);
		b = (byte)stream.ReadByte();
		IsMasked = (b & 0x80) != 0;
		PayloadLength = (ulong)(b & 0x7F);
		// A value of 126 means the real length follows as a 16-bit big-endian number, and 127
		// means a 64-bit one. For example, the bytes 01 00 give a length of 256.
		if (PayloadLength == 126)
		{
			byte[] array = new byte[2];
			TextExtensions.FillBuffer(stream, array);
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(array, 0, array.Length);
			}
			PayloadLength = BitConverter.ToUInt16(array, 0);
		}
		else if (PayloadLength == 127)
		{
			byte[] array2 = new byte[8];
			TextExtensions.FillBuffer(stream, array2);
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(array2, 0, array2.Length);
			}
			PayloadLength = BitConverter.ToUInt64(array2, 0);
		}
		// This cap keeps the length within the size of a single byte array.
		if (PayloadLength > int.MaxValue)
		{
			throw new IOException("Frame payload length exceeds the supported size.");
		}
		if (IsMasked)
		{
			MaskingKey = new byte[4];
			TextExtensions.FillBuffer(stream, MaskingKey);
		}
		Payload = new byte[PayloadLength];
		if (PayloadLength == 0)
		{
			return;
		}
		int num = 0;
		// Read may return fewer bytes than requested, so the loop repeats until the payload is
		// full. A return of zero means the stream ended early.
		do
		{
			int read = stream.Read(Payload, num, Payload.Length - num);
			if (read <= 0)
			{
				throw new EndOfStreamException();
			}
			num += read;
		}
		while (num < Payload.Length);
		if (!IsMasked)
		{
			return;
		}
		for (int i = 0; i < Payload.Length; i++)
		{
			// Each byte is XORed with key byte i mod 4, so the 4-byte key repeats across the
			// payload.
			Payload[i] ^= MaskingKey[i % 4];
		}
	}

	internal void ConcatenateFrames(List<WebSocketFrame2> frames)
	{
		// Adding this frame to the caller's list makes its payload the end of the merged message.
		// The opcode is taken from the first frame in the list.
		frames.Add(this);
		ulong num = 0uL;
		for (int i = 0; i < frames.Count; i++)
		{
			num += frames[i].PayloadLength;
		}
		byte[] array = new byte[num];
		ulong num2 = 0uL;
		for (int i = 0; i < frames.Count; i++)
		{
			Array.Copy(frames[i].Payload, 0, array, (int)num2, (int)frames[i].PayloadLength);
			num2 += frames[i].PayloadLength;
		}
		Opcode = frames[0].Opcode;
		PayloadLength = num;
		Payload = array;
	}
}
