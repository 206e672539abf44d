/// <summary>
/// Updates a running Adler-32 value over count bytes of buffer starting at index, keeping the two
/// sums s1 and s2 packed in one uint; a null buffer returns 1, the starting value.
/// </summary>
public sealed class AdlerChecksum {
	private static readonly uint Modulus = 65521;
	private static readonly int MaxBlockLength = 5552;
	public static uint ComputeChecksumShift16B (uint adler, byte[] buffer, int index, int count) {
		if (buffer == null) {
			return  1;
		}
		uint s1 = adler & 65535;
		uint s2 = adler >> 16 & 65535;
		while (count > 0) {
			// Blocks of at most 5552 bytes keep s2 from overflowing 32 bits before each modulo
			// reduction.
			int i = (count < MaxBlockLength) ? count : MaxBlockLength;
			count -= i;
			// This loop is unrolled by 16 bytes, and the do-while below handles the 0–15 byte
			// remainder.
			while (i >= 16) {
				s1 += buffer[index++];
				s2 += s1;
				s1 += buffer[index++];
				s2 += s1;
				s1 += buffer[index++];
				s2 += s1;
				s1 += buffer[index++];
				s2 += s1;
				s1 += buffer[index++];
				s2 += s1;
				s1 += buffer[index++];
				s2 += s1;
				s1 += buffer[index++];
				s2 += s1;
				s1 += buffer[index++];
				s2 += s1;
				s1 += buffer[index++];
				s2 += s1;
				s1 += buffer[index++];
				s2 += s1;
				s1 += buffer[index++];
				s2 += s1;
				s1 += buffer[index++];
				s2 += s1;
				s1 += buffer[index++];
				s2 += s1;
				s1 += buffer[index++];
				s2 += s1;
				s1 += buffer[index++];
				s2 += s1;
				s1 += buffer[index++];
				s2 += s1;
				i -= 16;
			}
			if (i != 0) {
				do {
					s1 += buffer[index++];
					s2 += s1;
				} while (--i != 0);
			}
			s1 %= Modulus;
			s2 %= Modulus;
		}
		// s2 goes in the high 16 bits and s1 in the low.
		return s2 << 16 | s1;
	}
}
