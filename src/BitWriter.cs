using System;

internal class BitWriter
{
	private byte[] buffer;

	private int bytePosition;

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
			// This rounds up even when there are no pending bits, so 0 or 8 bits give 1.
			return bitCount / 8 + 1;
		}
	}

	internal void AttachBufferReset(byte[] newBuffer)
	{
		buffer = newBuffer;
		bytePosition = 0;
	}

	/// <summary>
	/// Bits are packed lowest first and only whole 16-bit chunks are written. Value must fit in
	/// count bits, because extra high bits are ORed into later fields.
	/// </summary>
	internal void PushBits16(int count, uint value)
	{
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
	/// Pads the last partial byte with zero bits, so 3 pending bits still take one byte.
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
		buffer[bytePosition++] = (byte)value;
		buffer[bytePosition++] = (byte)(value >> 8);
	}

	internal void WriteBytesBitwiseTail(byte[] source, int offset, int count)
	{
		// With no pending bits the output is byte-aligned, so a plain copy is enough.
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

	internal void RestoreState(BitWriterState state)
	{
		bytePosition = state.BytePosition;
		bits = state.Bits;
		bitCount = state.BitCount;
	}

	// The names SymbolEncoder calls, each standing for one member above.
	internal void APBJGHJGDOF(int count, uint value) => PushBits16(count, value);
	internal void FJAKEPFDNOM(int count, uint value) => PushBits16(count, value);
	internal void FLIELMJLGOI(int count, uint value) => PushBits16(count, value);
	internal void JHAEHPAACCE(int count, uint value) => PushBits16(count, value);
	internal void MGPAHIGONFN(int count, uint value) => PushBits16(count, value);
	internal void OJAAIMLAMLC(int count, uint value) => PushBits16(count, value);
	internal void OPBPNLIJAMH(int count, uint value) => PushBits16(count, value);
	internal void BFJCBAEPBCK() => FlushBitsEight();
	internal void CPCCLIEHMDE() => FlushBitsEight();
	internal void ELOAGHPAIIP() => FlushBitsEight();
	internal void FLJJOCKHCPN() => FlushBitsEight();
	internal void GAMPJCGFBON() => FlushBitsEight();
	internal void GEDMGOBCCJJ() => FlushBitsEight();
	internal void INIDEIOEJCJ() => FlushBitsEight();
	internal void KOFPDNMJLPA() => FlushBitsEight();
	internal void MDAPLNNIPPA() => FlushBitsEight();
	internal void NABPIEGCFIC() => FlushBitsEight();
	internal void NGGLEIEDOOG() => FlushBitsEight();
	internal void POMELHAHLCI() => FlushBitsEight();
	internal void CEKMAKKPEEG(ushort value) => WriteUInt16Le(value);
	internal void CHAAKGJEOBM(ushort value) => WriteUInt16Le(value);
	internal void FANHHNAGGPN(ushort value) => WriteUInt16Le(value);
	internal void FKHELEILLLC(ushort value) => WriteUInt16Le(value);
	internal void FOCINBNGJGL(ushort value) => WriteUInt16Le(value);
	internal void GCBGBALMHIO(ushort value) => WriteUInt16Le(value);
	internal void HIPGBOODJJM(ushort value) => WriteUInt16Le(value);
	internal void JFEHOJLPEPF(ushort value) => WriteUInt16Le(value);
	internal void ODNCMAJIHOB(ushort value) => WriteUInt16Le(value);
	internal void DPJJEIAONCP(byte[] source, int offset, int count) => WriteBytesBitwiseTail(source, offset, count);
	internal void EOHKCICALOD(byte[] source, int offset, int count) => WriteBytesBitwiseTail(source, offset, count);
	internal void FBIKPNNMAIP(byte[] source, int offset, int count) => WriteBytesBitwiseTail(source, offset, count);
	internal void FOJMIMIJCPI(byte[] source, int offset, int count) => WriteBytesBitwiseTail(source, offset, count);
	internal void HJLOMHBDLGM(byte[] source, int offset, int count) => WriteBytesBitwiseTail(source, offset, count);
	internal void HNLGNHGPIFG(byte[] source, int offset, int count) => WriteBytesBitwiseTail(source, offset, count);
	internal void HPMIEBNEHEK(byte[] source, int offset, int count) => WriteBytesBitwiseTail(source, offset, count);
	internal void JMIDCCBPMLH(byte[] source, int offset, int count) => WriteBytesBitwiseTail(source, offset, count);
	internal void MLBLEBBKBID(byte[] source, int offset, int count) => WriteBytesBitwiseTail(source, offset, count);
	internal void OIMMLJIJNGC(byte[] source, int offset, int count) => WriteBytesBitwiseTail(source, offset, count);
	internal void ONONCEOKMKA(byte[] source, int offset, int count) => WriteBytesBitwiseTail(source, offset, count);
	internal void PHICJNOINCM(byte[] source, int offset, int count) => WriteBytesBitwiseTail(source, offset, count);
	internal int BBELFOMFDGE => Remaining;
	internal int EGPLPLAFCGH() => Remaining;
	internal int EIIKLMKFFLE() => Remaining;
	internal int FKONAPECNOF() => Remaining;
	internal int FNJDPFFBDLP() => Remaining;
	internal int FPIMCDKPPCH() => Remaining;
	internal int GAJBANLMIHL() => Remaining;
	internal int GNMMHFGLHGE() => Remaining;
	internal int HBMFKJLJKDD() => Remaining;
	internal int JJJNOOFDDIJ() => Remaining;
	internal int MCFKICKGJAG() => Remaining;
	internal int MFJHCFFFPBB() => Remaining;
	internal int PAMNJJAAJEC() => Remaining;
	internal int AECCGLKNFLC() => EstimatedBytes;
	internal int CCJBLDPBBNB() => EstimatedBytes;
	internal int ECEPOAHIGJL() => EstimatedBytes;
	internal int EHFANDCGPNL() => EstimatedBytes;
	internal int FJLEEJMGAHB() => EstimatedBytes;
	internal int GMNLLDKJGBA() => EstimatedBytes;
	internal int HGHLEOMKKOD() => EstimatedBytes;
	internal int IHJLBJBICFO() => EstimatedBytes;
	internal int KEBHPLBEDLH() => EstimatedBytes;
	internal int MEDGACLGMLO() => EstimatedBytes;
	internal int OBFGKOENADC() => EstimatedBytes;
	internal int OKPIAAOJPMC => EstimatedBytes;

	internal struct BitWriterState
	{
		internal int BytePosition;

		internal uint Bits;

		internal int BitCount;
	}
}
