using System;

/// <summary>
/// The bit input of the deflate and gzip decoding: bytes from the array set by SetInput, read lowest bit first
/// through a bit buffer.
/// </summary>
internal class BitReader
{
	private byte[] buffer;

	private int start;

	private int end;

	private uint bitBuffer;

	private int bitsInBuffer;

	/// <summary>Reads on from buffer[offset..offset+count); the bits already in the bit buffer come first.</summary>
	public void SetInput(byte[] buffer, int offset, int count)
	{
		this.buffer = buffer;
		start = offset;
		end = offset + count;
	}

	/// <summary>
	/// Gives the whole bytes held in the bit buffer back to the input. They are the last ones taken, so they must
	/// have come from the array set last. Returns how many.
	/// </summary>
	public int ReturnWholeBytes()
	{
		int count = bitsInBuffer / 8;
		bitsInBuffer -= count * 8;
		bitBuffer &= (1u << bitsInBuffer) - 1u;
		start -= count;
		return count;
	}

	/// <summary>The bits in the bit buffer.</summary>
	public int AvailableBits
	{
		get { return bitsInBuffer; }
	}

	/// <summary>The whole bytes not yet read: those in the bit buffer and those left in the array.</summary>
	public int AvailableBytes
	{
		get { return end - start + bitsInBuffer / 8; }
	}

	private bool EnsureBits(int count)
	{
		while (bitsInBuffer < count)
		{
			if (start == end)
			{
				return false;
			}
			bitBuffer |= (uint)buffer[start++] << bitsInBuffer;
			bitsInBuffer += 8;
		}
		return true;
	}

	/// <summary>Takes the next count bits (at most 24), or -1 and nothing when there are not that many.</summary>
	public int GetBits(int count)
	{
		if (!EnsureBits(count))
		{
			return -1;
		}
		int result = (int)(bitBuffer & (1u << count) - 1u);
		SkipBits(count);
		return result;
	}

	/// <summary>Fills the bit buffer to 16 bits or more if the input allows, and returns it.</summary>
	public uint PeekBits()
	{
		EnsureBits(16);
		return bitBuffer;
	}

	/// <summary>Drops count bits of the bit buffer.</summary>
	public void SkipBits(int count)
	{
		bitBuffer >>= count;
		bitsInBuffer -= count;
	}

	/// <summary>Drops the rest of a partly read byte.</summary>
	public void SkipToByteBoundary()
	{
		SkipBits(bitsInBuffer % 8);
	}

	/// <summary>Copies up to length whole bytes out, those in the bit buffer first; returns how many.</summary>
	public int CopyBytes(byte[] output, int offset, int length)
	{
		int copied = 0;
		while (bitsInBuffer >= 8 && copied < length)
		{
			output[offset + copied++] = (byte)bitBuffer;
			SkipBits(8);
		}
		int count = Math.Min(length - copied, end - start);
		Array.Copy(buffer, start, output, offset + copied, count);
		start += count;
		return copied + count;
	}
}
