using System.IO;

/// <summary>
/// The LZMA range decoder that BitProbability and BitTree read bits through.
/// </summary>
internal class RangeDecoder
{
	public uint Range;

	public uint Code;

	public Stream Stream;

	public void Init(Stream stream)
	{
		Stream = stream;
		Code = 0u;
		Range = uint.MaxValue;
		for (int i = 0; i < 5; i++)
		{
			Code = Code << 8 | (byte)Stream.ReadByte();
		}
	}
}
