/// <summary>
/// The LZMA bit-tree encoder: a symbol of a fixed number of bits, coded highest bit first, each bit with the WordState
/// of the tree node that the bits above it lead to.
/// </summary>
internal class BlockNode
{
	private readonly WordState[] models;

	private readonly int bitCount;

	public BlockNode(int bitCount)
	{
		this.bitCount = bitCount;
		models = new WordState[1 << bitCount];
	}

	public void Reset()
	{
		for (int i = 1; i < models.Length; i++)
		{
			models[i].ResetToHalf();
		}
	}

	public void Encode(BitCursor cursor, uint symbol)
	{
		uint node = 1u;
		for (int bitIndex = bitCount - 1; bitIndex >= 0; bitIndex--)
		{
			uint bit = symbol >> bitIndex & 1u;
			models[node].DecodeBitStandard(cursor, bit);
			node = node << 1 | bit;
		}
	}

	public uint GetPrice(uint symbol)
	{
		uint price = 0u;
		uint node = 1u;
		for (int bitIndex = bitCount - 1; bitIndex >= 0; bitIndex--)
		{
			uint bit = symbol >> bitIndex & 1u;
			price += models[node].ReadDeltaBlend(bit);
			node = node << 1 | bit;
		}
		return price;
	}
}
