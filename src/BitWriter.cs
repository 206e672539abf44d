/*
 * Packs bit fields least-significant-bit first into a caller-supplied array, writing two
 * little-endian bytes once sixteen bits are pending. Byte copies take a fast path only when no
 * bits are pending, and a saved state lets a caller rewind.
 */
using System;

internal class BitWriter
{
	private byte[] buffer;

	private int bytePosition;

	/// <summary>
	/// Pending bits not yet written. Bits above bitCount stay zero, so a flush pads with zeros.
	/// </summary>
	private uint bits;

	private int bitCount;

	internal int Remaining
	{
		get
		{
			return buffer.Length - bytePosition;
		}
	}

	internal int Offset
	{
		get
		{
			return bytePosition;
		}
	}

	internal int EstimatedBytes
	{
		get
		{
			// A count of 0 bits still reports 1.
			return bitCount / 8 + 1;
		}
	}

	internal void AttachBufferReset(byte[] newBuffer)
	{
		buffer = newBuffer;
		bytePosition = 0;
	}

	internal void PushBits16(int count, uint value)
	{
		// With at most 15 pending bits and count up to 16, the result fits in 32 bits. For
		// example, 10 pending plus 9 new gives 19: two bytes are written and 3 bits are kept.
		bits |= value << bitCount;
		bitCount += count;
		if (bitCount >= 16)
		{
			buffer[bytePosition++] = (byte)bits;
			buffer[bytePosition++] = (byte)(bits >> 8);
			bitCount -= 16;
			bits >>= 16;
		}
	}

	/// <summary>
	/// Eleven pending bits become two bytes, the second padded.
	/// </summary>
	internal void FlushBitsEight()
	{
		while (bitCount >= 8)
		{
			buffer[bytePosition++] = (byte)bits;
			bitCount -= 8;
			bits >>= 8;
		}
		if (bitCount > 0)
		{
			buffer[bytePosition++] = (byte)bits;
			bits = 0u;
			bitCount = 0;
		}
	}

	internal void WriteUInt16Le(ushort value)
	{
		// Goes straight to the buffer, ahead of any pending bits.
		buffer[bytePosition++] = (byte)value;
		buffer[bytePosition++] = (byte)(value >> 8);
	}

	internal void WriteBytesBitwiseTail(byte[] source, int offset, int count)
	{
		if (bitCount == 0)
		{
			Array.Copy(source, offset, buffer, bytePosition, count);
			bytePosition += count;
		}
		else
		{
			WriteBytesBitwise(source, offset, count);
		}
	}

	private void WriteBytesBitwise(byte[] source, int offset, int count)
	{
		for (int i = 0; i < count; i++)
		{
			byte value = source[offset + i];
			WriteByteBits(value);
		}
	}

	private void WriteByteBits(byte value)
	{
		PushBits16(8, value);
	}

	internal BitWriterState SaveState()
	{
		BitWriterState state;
		state.BytePosition = bytePosition;
		state.Bits = bits;
		state.BitCount = bitCount;
		return state;
	}

	/// <summary>
	/// Bytes already written past the saved position stay in the buffer.
	/// </summary>
	internal void RestoreState(BitWriterState state)
	{
		bytePosition = state.BytePosition;
		bits = state.Bits;
		bitCount = state.BitCount;
	}

	internal struct BitWriterState
	{
		internal int BytePosition;

		internal uint Bits;

		internal int BitCount;
	}
}
