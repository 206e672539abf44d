/// <summary>
/// Decodes fixed-width symbols one bit at a time through a binary tree of adaptive probabilities
/// rooted at index 1, where node m's children are 2m and 2m+1. Slot 0 is never read or reset.
/// </summary>
internal struct BitTree {
    private BitProbability[] models;
    private int numBitLevels;
    public static uint DecodeReverseMepp(BitProbability[] models, uint startIndex, RangeDecoder rangeDecoder, int numBitLevels) {
        uint m = 1u;
        uint symbol = 0u;
        for (int bitIndex = 0; bitIndex < numBitLevels; bitIndex++) {
            // The tree lives inside a shared array, so node m sits at startIndex + m.
            uint bit = models[startIndex + m].DecodeBitShift11(rangeDecoder);
            m <<= 1;
            m += bit;
            // The first decoded bit becomes bit 0, so bits 1,1,0 give 3.
            symbol |= bit << bitIndex;
        }
        return symbol;
    }
    public uint DecodeReverseMepp(RangeDecoder rangeDecoder) {
        uint m = 1u;
        uint symbol = 0u;
        for (int bitIndex = 0; bitIndex < numBitLevels; bitIndex++) {
            uint bit = models[m].DecodeBitShift11(rangeDecoder);
            m <<= 1;
            m += bit;
            symbol |= bit << bitIndex;
        }
        return symbol;
    }
    public BitTree(int numBitLevels) {
        this.numBitLevels = numBitLevels;
        models = new BitProbability[1 << numBitLevels];
    }
    public void ResetKpknAll() {
        for (uint i = 1u; i < (1u << numBitLevels); i++) {
            models[i].ResetProbabilityTo1024();
        }
    }
    public uint DecodeTreeMeppSelf(RangeDecoder rangeDecoder) {
        uint m = 1u;
        for (int bitIndex = numBitLevels; bitIndex > 0; bitIndex--) {
            m = (m << 1) + models[m].DecodeBitShift11(rangeDecoder);
        }
        // m finishes between 2^n and 2^(n+1)-1. With 3 levels, bits 1,0,1 give m = 13, and 13 - 8
        // = 5.
        return m - (1u << numBitLevels);
    }
}
