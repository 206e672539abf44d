using System;

/// <summary>
/// Seeded random draws over the linear congruential sequence of SeededRandom; seeded from the clock until a seed
/// is set. Integer ranges are [min, max) in unsigned arithmetic, so negative bounds cast to uint work.
/// </summary>
public class PseudoRandom
{
	private SeededRandom sequence;

	public PseudoRandom()
	{
		SetSeed((uint)DateTime.UtcNow.Ticks);
	}

	public void SetSeed(uint seed)
	{
		sequence = new SeededRandom(seed);
	}

	/// <summary>A float in [0, 1), from the top 24 bits of the next 31-bit value.</summary>
	public float NextFloat()
	{
		return (sequence.AdvanceState04() >> 7) / 16777216f;
	}

	public float NextFloat(float max) => NextFloat() * max;

	public float NextFloat(float min, float max) => min + NextFloat() * (max - min);

	public float NextPercent() => NextFloat(100f);

	/// <summary>An integer in [0, max); 0 when max is 0.</summary>
	public uint NextUInt(uint max)
	{
		return (uint)(sequence.AdvanceState04() / 2147483648d * max);
	}

	public uint NextUInt(uint min, uint max) => min + NextUInt(max - min);

	/// <summary>True when a draw in [0, limit) falls below chance.</summary>
	public bool Chance(float chance, float limit) => NextFloat(limit) < chance;
}
