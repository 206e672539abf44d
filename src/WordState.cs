/*
 * Holds an 11-bit adaptive probability that the next binary symbol is 0, moves it toward each
 * symbol seen, and turns it into a cost through a 512-entry table filled once by the static
 * constructor. Coding a symbol splits the range of a shared BitCursor and renormalizes it a byte
 * at a time.
 */
using System;
using System.Runtime.CompilerServices;
internal struct WordState
{
    private uint Probability;
    public uint ReadDeltaBlend(uint symbol)
    {
        // For symbol 0 the mask leaves the probability as is, and for symbol 1 it yields 2048
        // minus it, so probability 300 with symbol 1 reads entry 1748 >> 2 = 437.
        return PriceTable[(((this.Probability - symbol) ^ (0u - symbol)) & (WordState.ProbabilityOne - 1u)) >> MoveReducingBits];
    }

    public uint ReadQuarterAlt()
    {
        return PriceTable[this.Probability >> MoveReducingBits];
    }

    public uint ReadComplement()
    {
        return PriceTable[WordState.ProbabilityOne - this.Probability >> MoveReducingBits];
    }

    static WordState()
    {
        PriceTable = new uint[512u];
        for (int bitIndex = 8; bitIndex >= 0; bitIndex--)
        {
            uint num = 1u << 9 - bitIndex - 1;
            uint num2 = 1u << 9 - bitIndex;
            while (num < num2)
            {
                // Each band from 2^(8-bitIndex) upward gets bitIndex times 64 plus a share that
                // falls linearly across the band; index 1 gets 576, index 256 gets 64 and index
                // 511 gets 0.
                WordState.PriceTable[num] = (uint)(bitIndex << TableShift) + (num2 - num << TableShift >> 9 - bitIndex - 1);
                num += 1u;
            }
        }
    }

    public void ResetToHalf()
    {
        this.Probability = 1024u;
    }

    public void AdaptMedium(uint symbol)
    {
        if (symbol == 0u)
        {
            // Moves the probability a thirty-second of the way toward 2048, so 1024 becomes 1056.
            this.Probability += WordState.ProbabilityOne - this.Probability >> MoveBits;
            return;
        }
        this.Probability -= this.Probability >> MoveBits;
    }

    public uint ReadQuarter()
    {
        return PriceTable[this.Probability >> MoveReducingBits];
    }

    public void DecodeBitStandard(BitCursor cursor, uint symbol)
    {
        // Symbol 0 keeps the lower part of the range, sized in proportion to the probability.
        uint num = (cursor.Range >> WordState.ProbabilityBits) * this.Probability;
        if (symbol == 0u)
        {
            cursor.Range = num;
            this.Probability += WordState.ProbabilityOne - this.Probability >> MoveBits;
        }
        else
        {
            cursor.Low += num;
            cursor.Range -= num;
            this.Probability -= this.Probability >> MoveBits;
        }
        // Below 2^24 the range is widened by one byte, so later splits keep their precision.
        if (cursor.Range < 16777216u)
        {
            cursor.Range <<= 8;
            cursor.ShiftLow();
        }
    }

    // The names CipherEngine calls, each standing for one member above.
    public uint GetPrice0() => ReadQuarter();

    public uint GetPrice1() => ReadComplement();

    public void Encode(BitCursor cursor, uint symbol) => DecodeBitStandard(cursor, symbol);

    public void Reset() => ResetToHalf();

    public uint ReadTailMid() => ReadComplement();

    public uint ReadTailSlow() => ReadComplement();

    public uint ReadHalfHigh() => ReadQuarter();

    public void ResetToMid() => ResetToHalf();

    public const int ProbabilityBits = 11;

    public const uint ProbabilityOne = 2048u;

    private static uint[] PriceTable;

    private const int MoveBits = 5;

    private const int MoveReducingBits = 2;

    public const int TableShift = 6;
}
