/// <summary>
/// The CRC-32 of gzip (IEEE polynomial, reflected), inverted before and after each update so that 0 starts a new
/// CRC and a result can be fed back in to go on.
/// </summary>
internal static class Crc32Calculator
{
	private static readonly uint[] Table = CreateTable();

	private static uint[] CreateTable()
	{
		uint[] table = new uint[256];
		for (uint n = 0u; n < 256u; n++)
		{
			uint c = n;
			for (int k = 0; k < 8; k++)
			{
				c = (c & 1u) != 0u ? 0xEDB88320u ^ c >> 1 : c >> 1;
			}
			table[n] = c;
		}
		return table;
	}

	public static uint Update(uint crc, byte[] buffer, int offset, int count)
	{
		crc = ~crc;
		for (int i = offset; i < offset + count; i++)
		{
			crc = Table[(crc ^ buffer[i]) & 0xFFu] ^ crc >> 8;
		}
		return ~crc;
	}
}
