/// <summary>
/// Decodes one binary decision from a range decoder, using an adaptive 11-bit estimate of the
/// chance the bit is 0. It splits the decoder's range by that estimate, reads an input byte
/// whenever the range gets small, and moves the estimate toward each decoded bit.
/// </summary>
internal struct BitProbability {
    public const int NumBitModelTotalBits = 11;
    public const uint BitModelTotal = 2048u;
    private const int NumMoveBits = 5;
    private uint Probability;
    public void ResetProbabilityTo1024() {
        Probability = 1024u;
    }
    public void AdaptProbabilityStep9(int numMoveBits, uint symbol) {
        if (symbol == 0u) {
            // Subtraction binds tighter than shift, so from 1024 with 5 move bits this adds
            // (2048-1024)>>5 = 32, giving 1056.
            Probability += BitModelTotal - Probability >> numMoveBits;
        } else {
            Probability -= Probability >> numMoveBits;
        }
    }
    public uint DecodeBitShift11(RangeDecoder rangeDecoder) {
        // The share of the range given to a 0 bit is Probability/2048.
        uint bound = (rangeDecoder.Range >> NumBitModelTotalBits) * Probability;
        if (rangeDecoder.Code < bound) {
            rangeDecoder.Range = bound;
            Probability += BitModelTotal - Probability >> 5;
            // Below 2^24 the range is scaled up by one byte.
            if (rangeDecoder.Range < 16777216u) {
                rangeDecoder.Code = rangeDecoder.Code << 8 | (byte)rangeDecoder.Stream.ReadByte();
                rangeDecoder.Range <<= 8;
            }
            return 0u;
        }
        rangeDecoder.Range -= bound;
        rangeDecoder.Code -= bound;
        Probability -= Probability >> 5;
        if (rangeDecoder.Range < 16777216u) {
            rangeDecoder.Code = rangeDecoder.Code << 8 | (byte)rangeDecoder.Stream.ReadByte();
            rangeDecoder.Range <<= 8;
        }
        return 1u;
    }
}
