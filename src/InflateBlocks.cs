using System;
using Unity.IO.Compression;

/// <summary>
/// The deflate (RFC 1951) block decoder under Inflate. It reads the ZStream's input through a BitReader, decodes
/// stored, fixed and dynamic Huffman blocks with HuffmanTree into a SlidingWindow (the last 32 KB) and copies what
/// it decoded to the ZStream's output. Each step either completes or leaves the input as it was, so decoding stops
/// whenever input runs short or the output is full, and goes on from there at the next Process call.
/// </summary>
internal sealed class InflateBlocks
{
	private static readonly int[] LengthBase = { 3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 17, 19, 23, 27, 31, 35, 43, 51, 59, 67, 83, 99, 115, 131, 163, 195, 227, 258 };

	private static readonly int[] LengthExtraBits = { 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 4, 4, 4, 4, 5, 5, 5, 5, 0 };

	private static readonly int[] DistanceBase = { 1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193, 257, 385, 513, 769, 1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577 };

	private static readonly int[] CodeLengthOrder = { 16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15 };

	// The longest match; decoding goes on only while the window has this much room for it.
	private const int MaxMatch = 258;

	private enum Mode
	{
		Header,
		StoredLength,
		StoredCheck,
		Stored,
		TableSizes,
		CodeLengthCodes,
		CodeLengths,
		Literal,
		Distance,
		Done
	}

	private readonly ZStream z;

	private readonly Inflate checkfn;

	private BitReader input;

	private SlidingWindow window = new SlidingWindow();

	private Mode mode;

	private bool lastBlock;

	private uint check;

	// The symbol decoded but not yet used because its extra bits are still missing, or -1.
	private int code;

	private int length;

	private int count;

	private int literalCount;

	private int distanceCount;

	private int codeLengthCount;

	private byte[] lengths;

	private HuffmanTree codeLengthTree;

	private HuffmanTree literalTree;

	private HuffmanTree distanceTree;

	/// <param name="checkfn">Null when the output's Adler-32 is not wanted (raw deflate).</param>
	public InflateBlocks(ZStream z, Inflate checkfn, int windowSize)
	{
		this.z = z;
		this.checkfn = checkfn;
		Reset();
	}

	/// <summary>Starts again at a block header and returns the Adler-32 of the output since the last Reset.</summary>
	public uint Reset()
	{
		uint oldCheck = check;
		input = new BitReader();
		mode = Mode.Header;
		code = -1;
		check = 1u;
		if (checkfn != null)
		{
			z.Adler32 = check;
		}
		return oldCheck;
	}

	/// <summary>
	/// Decodes what the input and output allow. Returns 1 when the last block is decoded and all of it copied out,
	/// -3 for bad data (z.Message tells why), 0 after progress, and r when nothing could be done.
	/// </summary>
	public int Process(int r)
	{
		input.SetInput(z.InputBuffer, z.NextIn, z.AvailableBytesIn);
		int produced = 0;
		bool stalled = false;
		try
		{
			while (true)
			{
				while (mode != Mode.Done && window.FreeWindowSpace >= MaxMatch)
				{
					if (!Step())
					{
						stalled = true;
						break;
					}
				}
				int flushed = FlushRemainder();
				produced += flushed;
				if (stalled || mode == Mode.Done || flushed == 0)
				{
					break;
				}
			}
		}
		catch (InvalidDataException e)
		{
			z.Message = e.Message;
			return -3;
		}
		// A step stalls only once the input is used up, and keeps what it took. Otherwise the whole bytes read
		// ahead go back, so that after the last block the trailer is left in the input.
		if (!stalled)
		{
			input.ReturnWholeBytes();
		}
		int used = z.AvailableBytesIn - (stalled ? 0 : input.AvailableBytes);
		z.NextIn += used;
		z.AvailableBytesIn -= used;
		z.TotalBytesIn += used;
		if (mode == Mode.Done && window.ReadableLength == 0)
		{
			return 1;
		}
		return used > 0 || produced > 0 ? 0 : r;
	}

	private bool Step()
	{
		switch (mode)
		{
			case Mode.Header:
			{
				int header = input.GetBits(3);
				if (header < 0)
				{
					return false;
				}
				lastBlock = (header & 1) != 0;
				switch (header >> 1)
				{
					case 0:
						input.SkipToByteBoundary();
						mode = Mode.StoredLength;
						break;
					case 1:
						literalTree = HuffmanTree.FixedLiteralTable;
						distanceTree = HuffmanTree.FixedDistanceTable;
						mode = Mode.Literal;
						break;
					case 2:
						mode = Mode.TableSizes;
						break;
					default:
						throw new InvalidDataException("invalid block type");
				}
				return true;
			}
			case Mode.StoredLength:
				count = input.GetBits(16);
				if (count < 0)
				{
					return false;
				}
				mode = Mode.StoredCheck;
				return true;
			case Mode.StoredCheck:
			{
				int complement = input.GetBits(16);
				if (complement < 0)
				{
					return false;
				}
				if ((complement ^ 0xFFFF) != count)
				{
					throw new InvalidDataException("invalid stored block lengths");
				}
				mode = Mode.Stored;
				return true;
			}
			case Mode.Stored:
			{
				if (count == 0)
				{
					EndBlock();
					return true;
				}
				int copied = window.FillFromInputSourceP(input, count);
				count -= copied;
				return copied > 0;
			}
			case Mode.TableSizes:
			{
				int sizes = input.GetBits(14);
				if (sizes < 0)
				{
					return false;
				}
				literalCount = (sizes & 31) + 257;
				distanceCount = (sizes >> 5 & 31) + 1;
				codeLengthCount = (sizes >> 10) + 4;
				lengths = new byte[HuffmanTree.CodeLengthCodeCount];
				count = 0;
				mode = Mode.CodeLengthCodes;
				return true;
			}
			case Mode.CodeLengthCodes:
			{
				int bits = input.GetBits(3);
				if (bits < 0)
				{
					return false;
				}
				lengths[CodeLengthOrder[count++]] = (byte)bits;
				if (count == codeLengthCount)
				{
					codeLengthTree = new HuffmanTree(lengths);
					lengths = new byte[literalCount + distanceCount];
					count = 0;
					mode = Mode.CodeLengths;
				}
				return true;
			}
			case Mode.CodeLengths:
			{
				if (code < 0 && (code = codeLengthTree.DecodeSymbolG(input)) < 0)
				{
					return false;
				}
				if (code < 16)
				{
					lengths[count++] = (byte)code;
				}
				else
				{
					int repeat = input.GetBits(code == 16 ? 2 : code == 17 ? 3 : 7);
					if (repeat < 0)
					{
						return false;
					}
					repeat += code == 18 ? 11 : 3;
					if (code == 16 && count == 0 || count + repeat > lengths.Length)
					{
						throw new InvalidDataException("invalid bit length repeat");
					}
					byte value = code == 16 ? lengths[count - 1] : (byte)0;
					while (repeat-- > 0)
					{
						lengths[count++] = value;
					}
				}
				code = -1;
				if (count == lengths.Length)
				{
					byte[] literalLengths = new byte[HuffmanTree.FixedLiteralCodeCount];
					byte[] distanceLengths = new byte[HuffmanTree.FixedDistanceCodeCount];
					Array.Copy(lengths, literalLengths, literalCount);
					Array.Copy(lengths, literalCount, distanceLengths, 0, distanceCount);
					literalTree = new HuffmanTree(literalLengths);
					distanceTree = new HuffmanTree(distanceLengths);
					mode = Mode.Literal;
				}
				return true;
			}
			case Mode.Literal:
			{
				if (code < 0 && (code = literalTree.DecodeSymbolG(input)) < 0)
				{
					return false;
				}
				if (code < HuffmanTree.EndOfBlockSymbol)
				{
					window.WriteLiteralByteQ((byte)code);
				}
				else if (code == HuffmanTree.EndOfBlockSymbol)
				{
					EndBlock();
				}
				else
				{
					if (code - 257 >= LengthBase.Length)
					{
						throw new InvalidDataException("invalid literal/length code");
					}
					int extra = input.GetBits(LengthExtraBits[code - 257]);
					if (extra < 0)
					{
						return false;
					}
					length = LengthBase[code - 257] + extra;
					mode = Mode.Distance;
				}
				code = -1;
				return true;
			}
			case Mode.Distance:
			{
				if (code < 0 && (code = distanceTree.DecodeSymbolG(input)) < 0)
				{
					return false;
				}
				if (code >= DistanceBase.Length)
				{
					throw new InvalidDataException("invalid distance code");
				}
				int extra = input.GetBits(code < 4 ? 0 : code / 2 - 1);
				if (extra < 0)
				{
					return false;
				}
				window.CopyDistanceCircular(length, DistanceBase[code] + extra);
				code = -1;
				mode = Mode.Literal;
				return true;
			}
			default:
				return false;
		}
	}

	private void EndBlock()
	{
		mode = lastBlock ? Mode.Done : Mode.Header;
	}

	/// <summary>Copies decoded bytes from the window to the output, as many as fit; returns how many.</summary>
	public int FlushRemainder()
	{
		int n = window.ReadHistoryFour(z.OutputBuffer, z.NextOut, Math.Min(z.AvailableBytesOut, window.ReadableLength));
		if (checkfn != null && n > 0)
		{
			z.Adler32 = check = AdlerChecksum.ComputeChecksumShift16B(check, z.OutputBuffer, z.NextOut, n);
		}
		z.NextOut += n;
		z.AvailableBytesOut -= n;
		z.TotalBytesOut += n;
		return n;
	}

	public void Free()
	{
		window = null;
		codeLengthTree = literalTree = distanceTree = null;
	}

	/// <summary>Puts a preset dictionary into the window as history that matches may refer to; none of it is output.</summary>
	public void ReadFinal(byte[] dictionary, int index, int length)
	{
		for (int i = 0; i < length; i++)
		{
			window.WriteLiteralByteQ(dictionary[index + i]);
		}
		window.ReadHistoryFour(new byte[length], 0, length);
	}
}
