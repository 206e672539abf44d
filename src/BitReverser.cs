internal static class BitReverser
{
	/// <summary>Reverses the low <paramref name="length"/> bits of <paramref name="code"/>.</summary>
	public static uint Reverse(uint code, int length)
	{
		uint reversed = 0u;
		for (int i = 0; i < length; i++)
		{
			reversed = reversed << 1 | code & 1u;
			code >>= 1;
		}
		return reversed;
	}
}
