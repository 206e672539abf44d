/// <summary>
/// Decodes DEFLATE Huffman codes. Canonical codes are built from per-symbol code lengths,
/// bit-reversed, and written into a lookup table indexed by the low tableBits of the bit buffer.
/// Codes longer than the table width continue into the left and right arrays, which form a binary
/// tree; node indices are stored negated so they can be told apart from symbols. DecodeSymbolG
/// peeks at the buffered bits, resolves a symbol through the table and then the tree, and consumes
/// only that symbol's code length. The static constructor builds the fixed literal and distance
/// trees once, and they are shared.
/// </summary>
internal class HuffmanTree
{
	internal const int FixedLiteralCodeCount = 288;

	internal const int FixedDistanceCodeCount = 32;

	internal const int EndOfBlockSymbol = 256;

	internal const int CodeLengthCodeCount = 19;

	private int tableBits;

	private short[] table;

	private short[] left;

	private short[] right;

	private byte[] codeLengthArray;

	private int tableMask;

	private static HuffmanTree fixedLiteralTree;

	private static HuffmanTree fixedDistanceTree;

	public HuffmanTree(byte[] codeLengths)
	{
		this.codeLengthArray = codeLengths;
		// Only a 288-entry alphabet gets a 9-bit table; every other alphabet gets 7 bits.
		if (this.codeLengthArray.Length == 288)
		{
			this.tableBits = 9;
		}
		else
		{
			this.tableBits = 7;
		}
		this.tableMask = (1 << this.tableBits) - 1;
		this.CreateTable();
	}

	static HuffmanTree()
	{
		HuffmanTree.fixedLiteralTree = new HuffmanTree(HuffmanTree.GetFixedLiteralCodeLengths());
		HuffmanTree.fixedDistanceTree = new HuffmanTree(HuffmanTree.GetFixedDistanceCodeLengths());
	}

	private static byte[] GetFixedDistanceCodeLengths()
	{
		byte[] lengths = new byte[FixedDistanceCodeCount];
		for (int i = 0; i < FixedDistanceCodeCount; i++)
		{
			lengths[i] = 5;
		}
		return lengths;
	}

	public static HuffmanTree FixedDistanceTable
	{
		get
		{
			return HuffmanTree.fixedDistanceTree;
		}
	}

	private uint[] CalculateHuffmanCode()
	{
		uint[] bitLengthCount = new uint[17];
		foreach (int length in this.codeLengthArray)
		{
			bitLengthCount[length] += 1u;
		}
		// Zero-length symbols are unused, so they must not shift the first code of length 1.
		bitLengthCount[0] = 0u;
		uint[] nextCode = new uint[17];
		uint code = 0u;
		for (int bits = 1; bits <= 16; bits++)
		{
			// Here + binds tighter than <<, so this is (code + count) << 1. With all 32 fixed
			// distance lengths equal to 5, nextCode[5] is 0 and the symbols get codes 0 to 31.
			code = (code + bitLengthCount[bits - 1] << 1);
			nextCode[bits] = code;
		}
		uint[] codes = new uint[288];
		for (int i = 0; i < this.codeLengthArray.Length; i++)
		{
			int length = this.codeLengthArray[i];
			if (length > 0)
			{
				// Reversing lets the low bits of the reader's buffer index the table directly.
				codes[i] = BitReverser.Reverse(nextCode[length], length);
				nextCode[length] += 1u;
			}
		}
		return codes;
	}

	private static byte[] GetFixedLiteralCodeLengths()
	{
		byte[] lengths = new byte[FixedLiteralCodeCount];
		for (int i = 0; i <= 143; i++)
		{
			lengths[i] = 8;
		}
		for (int j = 144; j <= 255; j++)
		{
			lengths[j] = 9;
		}
		for (int k = EndOfBlockSymbol; k <= 279; k++)
		{
			lengths[k] = 7;
		}
		for (int l = 280; l <= 287; l++)
		{
			lengths[l] = 8;
		}
		return lengths;
	}

	private void CreateTable()
	{
		uint[] codes = this.CalculateHuffmanCode();
		this.table = new short[1 << this.tableBits];
		this.left = new short[2 * this.codeLengthArray.Length];
		this.right = new short[2 * this.codeLengthArray.Length];
		// Tree node numbers start at the alphabet size, so a node is never numbered 0, which marks
		// an empty slot.
		short avail = (short)this.codeLengthArray.Length;
		for (int ch = 0; ch < this.codeLengthArray.Length; ch++)
		{
			int length = this.codeLengthArray[ch];
			if (length > 0)
			{
				int start = (int)codes[ch];
				if (length <= this.tableBits)
				{
					int increment = 1 << length;
					// A reversed code at or above 2^length means the lengths are oversubscribed.
					if (start >= increment)
					{
						throw new Unity.IO.Compression.InvalidDataException(ErrorMessages.Get("Invalid Huffman data"));
					}
					// A short code fills every slot whose low bits match it. Example: length 7 in
					// a 9-bit table fills 4 slots, 128 apart.
					for (int locs = 1 << this.tableBits - length, j = 0; j < locs; j++)
					{
						this.table[start] = (short)ch;
						start += increment;
					}
				}
				else
				{
					int overflowBits = length - this.tableBits;
					int codeBitMask = 1 << this.tableBits;
					int index = start & (1 << this.tableBits) - 1;
					short[] array = this.table;
					do
					{
						short value = array[index];
						// An empty slot gets a new node, stored negated.
						if (value == 0)
						{
							array[index] = (short)(-(short)avail);
							value = (short)(-(short)avail);
							avail += 1;
						}
						// A positive value means a shorter code already owns this prefix.
						if (value > 0)
						{
							throw new Unity.IO.Compression.InvalidDataException(ErrorMessages.Get("Invalid Huffman data"));
						}
						if ((start & codeBitMask) == 0)
						{
							array = this.left;
						}
						else
						{
							array = this.right;
						}
						index = (int)(-(int)value);
						codeBitMask <<= 1;
						overflowBits--;
					}
					while (overflowBits != 0);
					array[index] = (short)ch;
				}
			}
		}
	}

	public int DecodeSymbolG(BitReader input)
	{
		uint bitBuffer = input.PeekBits();
		if (input.AvailableBits == 0)
		{
			return -1;
		}
		// A negative entry means the code continues: walk the tree using the bits from bit
		// tableBits upward.
		int symbol = this.table[(int)((long)bitBuffer) & this.tableMask];
		if (symbol < 0)
		{
			uint mask = 1u << this.tableBits;
			do
			{
				symbol = -symbol;
				if ((bitBuffer & mask) == 0u)
				{
					symbol = this.left[symbol];
				}
				else
				{
					symbol = this.right[symbol];
				}
				mask <<= 1;
			}
			while (symbol < 0);
		}
		// Length 0 means the bits led to an unassigned entry.
		int codeLength = this.codeLengthArray[symbol];
		if (codeLength <= 0)
		{
			throw new Unity.IO.Compression.InvalidDataException(ErrorMessages.Get("Invalid Huffman data"));
		}
		// Return -1 without consuming bits when the code is longer than what is buffered.
		if (codeLength > input.AvailableBits)
		{
			return -1;
		}
		input.SkipBits(codeLength);
		return symbol;
	}

	public static HuffmanTree FixedLiteralTable
	{
		get
		{
			return HuffmanTree.fixedLiteralTree;
		}
	}
}
