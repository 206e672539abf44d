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
		IECGNDAHHDE((uint)DateTime.UtcNow.Ticks);
	}

	public void IECGNDAHHDE(uint seed)
	{
		sequence = new SeededRandom(seed);
	}

	public void OHNJPENBEJO(uint seed) => IECGNDAHHDE(seed);

	public void GOMEBBMIEEJ(uint seed) => IECGNDAHHDE(seed);

	public void IMFGCFGDIDD(uint seed) => IECGNDAHHDE(seed);

	/// <summary>A float in [0, 1), from the top 24 bits of the next 31-bit value.</summary>
	public float BDPBDBKMFNI()
	{
		return (sequence.AdvanceState04() >> 7) / 16777216f;
	}

	public float FEPJOAHOAEK() => BDPBDBKMFNI();

	public float FFJNOMIPLMM() => BDPBDBKMFNI();

	public float FFJNOMIPLMM(float max) => BDPBDBKMFNI() * max;

	public float FFJNOMIPLMM(float min, float max) => min + BDPBDBKMFNI() * (max - min);

	public float KDEEJKANMGO(float min, float max) => FFJNOMIPLMM(min, max);

	public float NHMJGODEGFN(float max) => FFJNOMIPLMM(max);

	public float JKLFEPFEHKE(float max) => FFJNOMIPLMM(max);

	public float EAOBBPJKBID(float max) => FFJNOMIPLMM(max);

	public float HMOLBPFOCLN() => FFJNOMIPLMM(100f);

	/// <summary>An integer in [0, max); 0 when max is 0.</summary>
	public uint MHAPPBCJKNL(uint max)
	{
		return (uint)(sequence.AdvanceState04() / 2147483648d * max);
	}

	public uint MLLPNDICEIB(uint max) => MHAPPBCJKNL(max);

	public uint MHAPPBCJKNL(uint min, uint max) => min + MHAPPBCJKNL(max - min);

	public uint EEFGGFDBBHE(uint min, uint max) => MHAPPBCJKNL(min, max);

	public uint NLBHAADGMDF(uint min, uint max) => MHAPPBCJKNL(min, max);

	public uint OBENAMCLEHP(uint min, uint max) => MHAPPBCJKNL(min, max);

	/// <summary>True when a draw in [0, limit) falls below chance.</summary>
	public bool BFLEFIDKPKF(float chance, float limit) => FFJNOMIPLMM(limit) < chance;

	public bool BADDHIOLKAG(float chance, float limit) => BFLEFIDKPKF(chance, limit);

	public bool PPHAIOIPOFG(float chance, float limit) => BFLEFIDKPKF(chance, limit);

	public bool IECMKIGAACA(float chance, float limit) => BFLEFIDKPKF(chance, limit);
}
