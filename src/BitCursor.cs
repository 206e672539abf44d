using System.IO;

/// <summary>
/// The LZMA range encoder. WordState and BlockNode narrow Range and add to Low; ShiftLow moves the top byte of Low
/// out to the stream, holding back 0xFF bytes until it is known whether a carry reaches them.
/// </summary>
internal class BitCursor
{
	public uint Range;

	public ulong Low;

	private Stream stream;

	private byte cache;

	private long cacheSize;

	public void Init(Stream stream)
	{
		this.stream = stream;
		Low = 0uL;
		Range = uint.MaxValue;
		cache = 0;
		cacheSize = 1L;
	}

	public void ShiftLow()
	{
		if ((uint)Low < 0xFF000000u || (Low >> 32) != 0uL)
		{
			byte carry = (byte)(Low >> 32);
			byte pending = cache;
			do
			{
				stream.WriteByte((byte)(pending + carry));
				pending = 0xFF;
			}
			while (--cacheSize != 0L);
			cache = (byte)((uint)Low >> 24);
		}
		cacheSize++;
		Low = (uint)Low << 8;
	}

	public void FlushData()
	{
		for (int i = 0; i < 5; i++)
		{
			ShiftLow();
		}
	}
}
