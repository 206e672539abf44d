/*
 * Encodes a symbol as one or two binary choices followed by a value from one of three coders, and
 * computes the matching price for each symbol. Symbols 0–7 go to the per-branch coder in
 * branchesA, 8–15 to the one in branchesB, and 16 upward to the single tailNode. Each coder gets
 * the symbol minus its tier's start. FillSegmentN and SplitPathH follow the same split, so a price
 * entry matches the path that encoding that symbol takes.
 */
using UnityEngine;

public partial class CipherEngine : CipherBase, ICipherMode, IKeySchedule
{
	// The number of position states that the length coder keeps models for.
	private const uint StateCount = 16u;

	private partial class SegmentGenerator
	{
		/// <summary>
		/// branchCount must be at most 16, the array length; only the first branchCount entries of
		/// each branch array are reset.
		/// </summary>
		public void ResetState(uint branchCount)
		{
			primaryState.Reset();
			secondaryState.Reset();
			for (uint index = 0u; index < branchCount; index++)
			{
				branchesA[index].Reset();
				branchesB[index].Reset();
			}
			tailNode.Reset();
		}

		private WordState primaryState = default(WordState);

		private WordState secondaryState = default(WordState);

		/// <summary>
		/// Indexed by the branch argument, so branch must stay below 16.
		/// </summary>
		private BlockNode[] branchesA = new BlockNode[16u];

		private BlockNode[] branchesB = new BlockNode[16u];

		/// <summary>
		/// Shared by all branches; gets symbols of 16 and up after 16 is subtracted.
		/// </summary>
		private BlockNode tailNode = new BlockNode(8);

		public SegmentGenerator()
		{
			for (uint index = 0u; index < StateCount; index++)
			{
				branchesA[index] = new BlockNode(3);
				branchesB[index] = new BlockNode(3);
			}
		}

		public void FillSegmentN(uint branch, uint count, uint[] output, uint offset)
		{
			// Tier prices add up along the path SplitPathH takes: branchesB costs primary's
			// 1-price plus secondary's 0-price, and tailNode costs primary's 1-price plus
			// secondary's 1-price.
			uint lowPrice = primaryState.GetPrice0();
			uint upperPrice = primaryState.GetPrice1();
			uint middlePrice = upperPrice + secondaryState.GetPrice0();
			uint highPrice = upperPrice + secondaryState.GetPrice1();
			uint index = 0u;
			for (index = 0u; index < 8u; index++)
			{
				// A count below 8 ends here; a count of 0 writes nothing.
				if (index >= count)
				{
					break;
				}
				output[offset + index] = lowPrice + branchesA[branch].GetPrice(index + 0u);
			}
			// This loop stops at 16 even for larger counts. For example, index 10 writes
			// middlePrice + branchesB[branch].GetPrice(2), and index 20 is left to the while loop,
			// which writes highPrice + tailNode.GetPrice(4).
			for (; index < StateCount; index++)
			{
				if (index >= count)
				{
					break;
				}
				output[offset + index] = middlePrice + branchesB[branch].GetPrice(index - 8u);
			}
			while (index < count)
			{
				output[offset + index] = highPrice + tailNode.GetPrice(index - 8u - 8u);
				index++;
			}
		}

		public void SplitPathH(BitCursor cursor, uint symbol, uint branch)
		{
			if (symbol < 8u)
			{
				primaryState.Encode(cursor, 0u);
				branchesA[branch].Encode(cursor, symbol);
				return;
			}
			// For example, symbol 19 becomes 11 here and takes the else path, so tailNode encodes
			// 3.
			symbol -= 8u;
			primaryState.Encode(cursor, 1u);
			if (symbol < 8u)
			{
				secondaryState.Encode(cursor, 0u);
				branchesB[branch].Encode(cursor, symbol);
			}
			else
			{
				secondaryState.Encode(cursor, 1u);
				tailNode.Encode(cursor, symbol - 8u);
			}
		}

		// The names the rest of CipherEngine calls, each standing for one member above.
		public void FillSegmentB(uint branch, uint count, uint[] output, uint offset) => FillSegmentN(branch, count, output, offset);

		public void FillSegmentC(uint branch, uint count, uint[] output, uint offset) => FillSegmentN(branch, count, output, offset);

		public void FillSegmentD(uint branch, uint count, uint[] output, uint offset) => FillSegmentN(branch, count, output, offset);

		public void FillSegmentE(uint branch, uint count, uint[] output, uint offset) => FillSegmentN(branch, count, output, offset);

		public void FillSegmentJ(uint branch, uint count, uint[] output, uint offset) => FillSegmentN(branch, count, output, offset);

		public void FillSegmentM(uint branch, uint count, uint[] output, uint offset) => FillSegmentN(branch, count, output, offset);

		public void SplitPathA(BitCursor cursor, uint symbol, uint branch) => SplitPathH(cursor, symbol, branch);

		public void SplitPathB(BitCursor cursor, uint symbol, uint branch) => SplitPathH(cursor, symbol, branch);

		public void SplitPathC(BitCursor cursor, uint symbol, uint branch) => SplitPathH(cursor, symbol, branch);

		public void SplitPathD(BitCursor cursor, uint symbol, uint branch) => SplitPathH(cursor, symbol, branch);

		public void SplitPathF(BitCursor cursor, uint symbol, uint branch) => SplitPathH(cursor, symbol, branch);

		public void SplitPathG(BitCursor cursor, uint symbol, uint branch) => SplitPathH(cursor, symbol, branch);
	}
}
