/*
 * Parses a gzip member's header and 8-byte trailer one byte at a time from a BitReader, and checks
 * the decompressed output against the trailer's CRC-32 and length. Parsing can stop whenever
 * GetBits reports no input and resume on a later call, because the current field and the byte
 * count within it are kept in headerState, footerState and loopCounter. Each decompressed block
 * must pass through ConsumeBlock so the running CRC and size match the data. Once
 * ReadLittleEndianCrc returns true, VerifyCrcAndSize compares both values. The header must be
 * finished before the trailer is read, since both share loopCounter.
 */
using System;
using Unity.IO.Compression;

internal class GzipStreamDecoder : DecoderBase
{
	/// <summary>
	/// The header field to read next. It is saved so that a call that runs out of input resumes at
	/// the same byte.
	/// </summary>
	private GzipStreamDecoder.GzipReaderState headerState;

	private GzipStreamDecoder.GzipReaderState footerState;

	private int headerFlags;

	private int extraFieldLength;

	private uint expectedCrc32;

	private uint expectedOutputSize;

	/// <summary>
	/// Counts bytes already consumed in a multi-byte field (MTIME, extra data, trailer CRC and
	/// size). It is zeroed whenever such a field finishes.
	/// </summary>
	private int loopCounter;

	private uint actualCrc32;

	/// <summary>
	/// Output length reduced modulo 2^32 to match the trailer's 32-bit size field.
	/// </summary>
	private long actualOutputSizeModulo;

	internal enum GzipReaderState
	{
		ReadingID1,
		ReadingID2,
		ReadingCM,
		ReadingFLG,
		ReadingMMTime,
		ReadingXFL,
		ReadingOS,
		ReadingXLen1,
		ReadingXLen2,
		ReadingXLenData,
		ReadingFileName,
		ReadingComment,
		ReadingCRC16Part1,
		ReadingCRC16Part2,
		Done,
		ReadingCRC,
		ReadingFileSize
	}

	/// <summary>
	/// The bit values are the gzip FLG bits. The header code tests the literal values 2, 4, 8 and
	/// 16 rather than these names.
	/// </summary>
	[System.FlagsAttribute]
	internal enum GzipFlags
	{
		CRCFlag = 2,
		ExtraFieldsFlag = 4,
		FileNameFlag = 8,
		CommentFlag = 16
	}

	public GzipStreamDecoder()
	{
		this.ResetState();
	}

	public void ResetState()
	{
		this.headerState = GzipReaderState.ReadingID1;
		this.footerState = GzipReaderState.ReadingCRC;
		this.expectedCrc32 = 0U;
		this.expectedOutputSize = 0U;
	}

	public void ConsumeBlock(byte[] buffer, int offset, int count)
	{
		this.actualCrc32 = Crc32Calculator.Update(this.actualCrc32, buffer, offset, count);
		// Example: a running total of 4294967000 plus a count of 500 gives 4294967500, which the
		// modulo step turns into 204.
		long num = this.actualOutputSizeModulo + (uint)count;
		if (num >= 4294967296L)
		{
			num %= 4294967296L;
		}
		this.actualOutputSizeModulo = num;
	}

	public void VerifyCrcAndSize()
	{
		if (this.expectedCrc32 != this.actualCrc32)
		{
			throw new InvalidDataException(ErrorMessages.Get("Invalid CRC"));
		}
		if (this.actualOutputSizeModulo != this.expectedOutputSize)
		{
			throw new InvalidDataException(ErrorMessages.Get("Invalid stream size"));
		}
	}

	public bool ReadGzipMemberHeader(BitReader input)
	{
		switch (this.headerState)
		{
		case GzipReaderState.ReadingID1:
		{
			// A negative result means input ran out. Returning without changing state makes the
			// next call read this same byte again.
			int num = input.GetBits(8);
			if (num < 0)
			{
				return false;
			}
			if (num != 31)
			{
				throw new InvalidDataException(ErrorMessages.Get("Corrupted gzip header"));
			}
			this.headerState = GzipReaderState.ReadingID2;
			goto case GzipReaderState.ReadingID2;
		}
		case GzipReaderState.ReadingID2:
		{
			int num = input.GetBits(8);
			if (num < 0)
			{
				return false;
			}
			if (num != 139)
			{
				throw new InvalidDataException(ErrorMessages.Get("Corrupted gzip header"));
			}
			this.headerState = GzipReaderState.ReadingCM;
			goto case GzipReaderState.ReadingCM;
		}
		case GzipReaderState.ReadingCM:
		{
			int num = input.GetBits(8);
			if (num < 0)
			{
				return false;
			}
			if (num != 8)
			{
				throw new InvalidDataException(ErrorMessages.Get("Unknown compression mode"));
			}
			this.headerState = GzipReaderState.ReadingFLG;
			goto case GzipReaderState.ReadingFLG;
		}
		case GzipReaderState.ReadingFLG:
		{
			int num = input.GetBits(8);
			if (num < 0)
			{
				return false;
			}
			this.headerFlags = num;
			this.headerState = GzipReaderState.ReadingMMTime;
			this.loopCounter = 0;
			goto case GzipReaderState.ReadingMMTime;
		}
		case GzipReaderState.ReadingMMTime:
			// The four MTIME bytes are read and discarded.
			while (this.loopCounter < 4)
			{
				int num = input.GetBits(8);
				if (num < 0)
				{
					return false;
				}
				this.loopCounter++;
			}
			this.headerState = GzipReaderState.ReadingXFL;
			this.loopCounter = 0;
			goto case GzipReaderState.ReadingXFL;
		case GzipReaderState.ReadingXFL:
		{
			int num = input.GetBits(8);
			if (num < 0)
			{
				return false;
			}
			this.headerState = GzipReaderState.ReadingOS;
			goto case GzipReaderState.ReadingOS;
		}
		case GzipReaderState.ReadingOS:
		{
			int num = input.GetBits(8);
			if (num < 0)
			{
				return false;
			}
			this.headerState = GzipReaderState.ReadingXLen1;
			goto case GzipReaderState.ReadingXLen1;
		}
		case GzipReaderState.ReadingXLen1:
		{
			// When the extra-field flag (4) is clear, XLEN is not read and parsing goes straight
			// to the file name.
			if ((this.headerFlags & 4) == 0)
			{
				goto case GzipReaderState.ReadingFileName;
			}
			int num = input.GetBits(8);
			if (num < 0)
			{
				return false;
			}
			this.extraFieldLength = num;
			this.headerState = GzipReaderState.ReadingXLen2;
			goto case GzipReaderState.ReadingXLen2;
		}
		case GzipReaderState.ReadingXLen2:
		{
			int num = input.GetBits(8);
			if (num < 0)
			{
				return false;
			}
			// XLEN is little-endian. For example, bytes 0x10 then 0x01 give 16 | 256 = 272 extra
			// bytes to skip.
			this.extraFieldLength |= num << 8;
			this.headerState = GzipReaderState.ReadingXLenData;
			this.loopCounter = 0;
			goto case GzipReaderState.ReadingXLenData;
		}
		case GzipReaderState.ReadingXLenData:
			while (this.loopCounter < this.extraFieldLength)
			{
				int num = input.GetBits(8);
				if (num < 0)
				{
					return false;
				}
				this.loopCounter++;
			}
			this.headerState = GzipReaderState.ReadingFileName;
			this.loopCounter = 0;
			goto case GzipReaderState.ReadingFileName;
		case GzipReaderState.ReadingFileName:
			if ((this.headerFlags & 8) == 0)
			{
				this.headerState = GzipReaderState.ReadingComment;
			}
			else
			{
				int num;
				// The name is skipped up to and including its zero terminator. If input runs out
				// partway through, the state stays ReadingFileName and the skipping continues on
				// the next call.
				while ((num = input.GetBits(8)) != 0)
				{
					if (num < 0)
					{
						return false;
					}
				}
				this.headerState = GzipReaderState.ReadingComment;
			}
			goto case GzipReaderState.ReadingComment;
		case GzipReaderState.ReadingComment:
			if ((this.headerFlags & 16) == 0)
			{
				this.headerState = GzipReaderState.ReadingCRC16Part1;
			}
			else
			{
				int num;
				while ((num = input.GetBits(8)) != 0)
				{
					if (num < 0)
					{
						return false;
					}
				}
				this.headerState = GzipReaderState.ReadingCRC16Part1;
			}
			goto case GzipReaderState.ReadingCRC16Part1;
		case GzipReaderState.ReadingCRC16Part1:
		{
			// With flag 2 set, the two header CRC16 bytes are consumed but never checked.
			if ((this.headerFlags & 2) == 0)
			{
				this.headerState = GzipReaderState.Done;
				goto case GzipReaderState.Done;
			}
			int num = input.GetBits(8);
			if (num < 0)
			{
				return false;
			}
			this.headerState = GzipReaderState.ReadingCRC16Part2;
			goto case GzipReaderState.ReadingCRC16Part2;
		}
		case GzipReaderState.ReadingCRC16Part2:
		{
			int num = input.GetBits(8);
			if (num < 0)
			{
				return false;
			}
			this.headerState = GzipReaderState.Done;
			goto case GzipReaderState.Done;
		}
		case GzipReaderState.Done:
			return true;
		default:
			// Only ReadingCRC and ReadingFileSize can reach this branch, because they are trailer
			// states.
			throw new InvalidDataException(ErrorMessages.Get("Unknown state"));
		}
	}

	public bool ReadLittleEndianCrc(BitReader input)
	{
		// The trailer begins on a byte boundary after the deflate data, so any leftover bits are
		// dropped first.
		input.SkipToByteBoundary();
		if (this.footerState == GzipReaderState.ReadingCRC)
		{
			while (this.loopCounter < 4)
			{
				int num = input.GetBits(8);
				if (num < 0)
				{
					return false;
				}
				// Bytes are OR-ed in little-endian order. For example, 0x78 0x56 0x34 0x12 gives
				// 0x12345678. This relies on expectedCrc32 being zero and on the header path
				// having left loopCounter at 0.
				this.expectedCrc32 |= (uint)(num << 8 * this.loopCounter);
				this.loopCounter++;
			}
			this.footerState = GzipReaderState.ReadingFileSize;
			this.loopCounter = 0;
		}
		if (this.footerState == GzipReaderState.ReadingFileSize)
		{
			// The size is cleared only at the start of the field, so bytes already gathered before
			// a resume are kept.
			if (this.loopCounter == 0)
			{
				this.expectedOutputSize = 0U;
			}
			while (this.loopCounter < 4)
			{
				int num2 = input.GetBits(8);
				if (num2 < 0)
				{
					return false;
				}
				this.expectedOutputSize |= (uint)(num2 << 8 * this.loopCounter);
				this.loopCounter++;
			}
		}
		// Both trailer fields are complete at this point, so VerifyCrcAndSize can now be called.
		return true;
	}
}
