/// <summary>
/// Computes a seeded 32-bit hash of the first length bytes of data. Full 16-byte blocks feed four
/// rotating accumulators, leftover 4-byte words and then single bytes are mixed in, and xor-shifts
/// with multiplies spread the bits.
/// </summary>
internal class SeededHash32 {
	private const uint Prime1 = 2654435761u;
	private const uint Prime2 = 2246822519u;
	private const uint Prime3 = 3266489917u;
	private const uint Prime4 = 668265263u;
	private const uint Prime5 = 374761393u;
	public static uint ComputeHashWithPrimes(byte[] data, int length, uint seed) {
		uint hash;
		int position = 0;
		// Inputs under 16 bytes skip the block stage. For length 20, limit is 4, so one block runs
		// and position 16 leaves 4 bytes for the word loop.
		if (length >= 16) {
			int limit = length - 16;
			uint v1 = seed + Prime1 + Prime2;
			uint v2 = seed + Prime2;
			uint v3 = seed;
			uint v4 = seed - Prime1;
			do {
				// Reads four bytes little-endian; C# evaluates operands left to right, so the
				// increments take bytes in order.
				uint lane = (uint) (data[position++] | data[position++] << 8 | data[position++] << 16) | (uint) data[position++] << 24;
				v1 += lane * Prime2;
				v1 = v1 << 13 | v1 >> 19;
				v1 *= Prime1;
				lane = (uint) (data[position++] | data[position++] << 8 | data[position++] << 16) | (uint) data[position++] << 24;
				v2 += lane * Prime2;
				v2 = v2 << 13 | v2 >> 19;
				v2 *= Prime1;
				lane = (uint) (data[position++] | data[position++] << 8 | data[position++] << 16) | (uint) data[position++] << 24;
				v3 += lane * Prime2;
				v3 = v3 << 13 | v3 >> 19;
				v3 *= Prime1;
				lane = (uint) (data[position++] | data[position++] << 8 | data[position++] << 16) | (uint) data[position++] << 24;
				v4 += lane * Prime2;
				v4 = v4 << 13 | v4 >> 19;
				v4 *= Prime1;
			} while (position <= limit);
			hash = (v1 << 1 | v1 >> 31) + (v2 << 7 | v2 >> 25) + (v3 << 12 | v3 >> 20) + (v4 << 18 | v4 >> 14);
		} else {
			hash = seed + Prime5;
		}
		// For an empty input, the hash here is seed plus Prime5, which the final mixing then
		// scrambles.
		hash += (uint) length;
		while (position <= length - 4) {
			hash += ((uint) (data[position++] | data[position++] << 8 | data[position++] << 16) | (uint) data[position++] << 24) * Prime3;
			hash = (hash << 17 | hash >> 15) * Prime4;
		}
		for (; position < length; position++) {
			hash += data[position] * Prime5;
			hash = (hash << 11 | hash >> 21) * Prime1;
		}
		hash ^= hash >> 15;
		hash *= Prime2;
		hash ^= hash >> 13;
		hash *= Prime3;
		hash ^= hash >> 16;
		return hash;
	}
}
