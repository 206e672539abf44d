public partial class CipherEngine : CipherBase, ICipherMode, IKeySchedule
{
	private partial class SegmentGenerator
	{
		/// <summary>
		/// Builds the price row for one posState. The first 14 symbols go through the mid branch
		/// with the per-posState model. Any later symbols go through the high branch with the
		/// shared model tailNode.
		/// </summary>
		public void DecodeBlock(uint posState, uint numSymbols, uint[] prices, uint offset)
		{
			// The choice cost applies to both branches, so it is read once and added into both
			// midPrice and highPrice. Only the second-level read differs between the two branches.
			uint choicePrice = primaryState.ReadTailMid();
			uint midPrice = choicePrice + secondaryState.ReadHalfHigh();
			uint highPrice = choicePrice + secondaryState.ReadTailSlow();
			uint index = 0u;
			// index is declared outside the loop so that the second loop resumes where this one
			// stopped, which is 14 when numSymbols is larger.
			for (; index < 14u; index++)
			{
				// When numSymbols is 14 or less, the row is complete here and the high branch is
				// never priced. With numSymbols 0, nothing is written.
				if (index >= numSymbols)
				{
					return;
				}
				// Entries land at offset + index. A caller passing posState * 272 therefore gets
				// one 272-entry row per posState.
				prices[offset + index] = midPrice + branchesB[posState].GetPrice(index);
			}
			for (; index < numSymbols; index++)
			{
				// The shared model is indexed at index minus 8, so symbol 14 reads tailNode entry
				// 6. For numSymbols 20, entries 14 to 19 read tailNode entries 6 to 11.
				prices[offset + index] = highPrice + tailNode.GetPrice(index - 6u - 2u);
			}
		}
		/// <summary>
		/// Resets the two choice states, then the model pairs for posStates 0 to numPosStates - 1,
		/// then tailNode once because it is shared. Pairs at or above numPosStates keep their old
		/// state.
		/// </summary>
		public void Reset(uint numPosStates)
		{
			primaryState.ResetToMid();
			secondaryState.ResetToMid();
			for (uint i = 0u; i < numPosStates; i++)
			{
				branchesA[i].Reset();
				branchesB[i].Reset();
			}
			tailNode.Reset();
		}
	}

	/// <summary>
	/// Caches one price row per posState in prices and rebuilds a row after counters[posState]
	/// update steps. Every fill, read and update addresses an entry as posState * 272 + symbol.
	/// </summary>
	private class SymbolDecoder : CipherEngine.SegmentGenerator
	{
		/// <summary>
		/// Row length for the next rebuild. Every SetCurrent method writes this one field. Each
		/// Refresh method fills that many entries and reloads that row's counter with the same
		/// value.
		/// </summary>
		private uint tableSize;
		/// <summary>
		/// Rebuilds the row through DecodeBlock, which writes tableSize entries from the row start,
		/// so the write stays inside the row only while tableSize is at most 272.
		/// </summary>
		private void RefreshByDecode(uint posState)
		{
			DecodeBlock(posState, tableSize, prices, posState * 272u);
			// Reloading the counter with the row size means this row is rebuilt again after
			// tableSize further update steps on it.
			counters[posState] = tableSize;
		}
		/// <summary>
		/// Each DecodeSpan method rebuilds rows 0 to numPosStates - 1 with one fill variant and
		/// reloads their counters. A counter left at 0 wraps to uint.MaxValue on its first
		/// decrement, and its row is then not rebuilt by update steps.
		/// </summary>
		public void DecodeSpanAlpha(uint numPosStates)
		{
			for (uint i = 0u; i < numPosStates; i++)
			{
				RefreshByFillB(i);
			}
		}
		public void DecodeSpanBeta(uint numPosStates)
		{
			for (uint i = 0u; i < numPosStates; i++)
			{
				RefreshByFillCAlt(i);
			}
		}
		public void DecodeSpanGamma(uint numPosStates)
		{
			for (uint i = 0u; i < numPosStates; i++)
			{
				RefreshByFillNAlt(i);
			}
		}
		/// <summary>
		/// ReadTap methods only index the cache: posState 2 and symbol 5 read prices[549]. Entries
		/// past the last fill's tableSize hold whatever an earlier fill left there, or 0.
		/// </summary>
		public uint ReadTapAlpha(uint symbol, uint posState)
		{
			return prices[posState * 272u + symbol];
		}
		private void RefreshByFillC(uint posState)
		{
			FillSegmentC(posState, tableSize, prices, posState * 272u);
			counters[posState] = tableSize;
		}
		public void DecodeSpanDelta(uint numPosStates)
		{
			for (uint i = 0u; i < numPosStates; i++)
			{
				RefreshByFillE(i);
			}
		}
		public void DecodeSpanEpsilon(uint numPosStates)
		{
			for (uint i = 0u; i < numPosStates; i++)
			{
				RefreshByFillNWide(i);
			}
		}
		public void DecodeSpanZeta(uint numPosStates)
		{
			for (uint i = 0u; i < numPosStates; i++)
			{
				RefreshByFillE(i);
			}
		}
		public uint ReadTapBeta(uint symbol, uint posState)
		{
			return prices[posState * 272u + symbol];
		}
		/// <summary>
		/// The new size takes effect only at the next Refresh of a row. Rows already filled keep
		/// their old contents and counters.
		/// </summary>
		public void SetCurrentAlpha(uint size)
		{
			tableSize = size;
		}
		public uint ReadTapGamma(uint symbol, uint posState)
		{
			return prices[posState * 272u + symbol];
		}
		private void RefreshByFillD(uint posState)
		{
			FillSegmentD(posState, tableSize, prices, posState * 272u);
			counters[posState] = tableSize;
		}
		public void SetCurrentBeta(uint size)
		{
			tableSize = size;
		}
		public void DecodeSpanEta(uint numPosStates)
		{
			for (uint i = 0u; i < numPosStates; i++)
			{
				RefreshByFillCAlt(i);
			}
		}
		/// <summary>
		/// Hides the base SplitPathH, so unqualified SplitPathH calls elsewhere in this class run
		/// this method, including its decrement, instead of the base one.
		/// </summary>
		public void SplitPathH(BitCursor cursor, uint symbol, uint posState)
		{
			base.SplitPathH(cursor, symbol, posState);
			// The counter is decremented before the test. When it reaches zero, the row is
			// refilled with FillSegmentN.
			if ((counters[posState] -= 1u) == 0u)
			{
				RefreshByFillNAlt(posState);
			}
		}
		public uint ReadTapDelta(uint symbol, uint posState)
		{
			return prices[posState * 272u + symbol];
		}
		public void DecodeSpanTheta(uint numPosStates)
		{
			for (uint i = 0u; i < numPosStates; i++)
			{
				RefreshByFillB(i);
			}
		}
		public uint ReadTapEpsilon(uint symbol, uint posState)
		{
			return prices[posState * 272u + symbol];
		}
		private void RefreshByFillM(uint posState)
		{
			FillSegmentM(posState, tableSize, prices, posState * 272u);
			counters[posState] = tableSize;
		}
		public uint ReadTapZeta(uint symbol, uint posState)
		{
			return prices[posState * 272u + symbol];
		}
		public void SetCurrentGamma(uint size)
		{
			tableSize = size;
		}
		public void DecodeSpanIota(uint numPosStates)
		{
			for (uint i = 0u; i < numPosStates; i++)
			{
				RefreshByFillD(i);
			}
		}
		/// <summary>
		/// Same base step as SplitPathH here, but a due rebuild goes through DecodeBlock instead of
		/// FillSegmentN.
		/// </summary>
		public void UpdateAndDecodeAlpha(BitCursor cursor, uint symbol, uint posState)
		{
			base.SplitPathH(cursor, symbol, posState);
			if ((counters[posState] -= 1u) == 0u)
			{
				RefreshByDecode(posState);
			}
		}
		private void RefreshByFillN(uint posState)
		{
			FillSegmentN(posState, tableSize, prices, posState * 272u);
			counters[posState] = tableSize;
		}
		public void ForwardUpdateA(BitCursor cursor, uint symbol, uint posState)
		{
			SplitPathD(cursor, symbol, posState);
			if ((counters[posState] -= 1u) == 0u)
			{
				RefreshByFillCAlt(posState);
			}
		}
		public uint ReadTapEta(uint symbol, uint posState)
		{
			return prices[posState * 272u + symbol];
		}
		public uint ReadTapTheta(uint symbol, uint posState)
		{
			return prices[posState * 272u + symbol];
		}
		public uint ReadTapIota(uint symbol, uint posState)
		{
			return prices[posState * 272u + symbol];
		}
		private void RefreshByFillCAlt(uint posState)
		{
			FillSegmentC(posState, tableSize, prices, posState * 272u);
			counters[posState] = tableSize;
		}
		public void SetCurrentDelta(uint size)
		{
			tableSize = size;
		}
		/// <summary>
		/// The only span method that seeds rows through DecodeBlock.
		/// </summary>
		public void DecodeSpanKappa(uint numPosStates)
		{
			for (uint i = 0u; i < numPosStates; i++)
			{
				RefreshByDecode(i);
			}
		}
		public void UpdateRowKappa(BitCursor cursor, uint symbol, uint posState)
		{
			SplitPathA(cursor, symbol, posState);
			if ((counters[posState] -= 1u) == 0u)
			{
				RefreshByFillJ(posState);
			}
		}
		/// <summary>
		/// 4352 entries hold 16 rows of 272, one for each posState from 0 to 15. A posState of 16
		/// or more indexes past both arrays.
		/// </summary>
		private uint[] prices = new uint[4352];
		/// <summary>
		/// Update steps left before each row is rebuilt. All start at 0 until a Refresh sets them.
		/// </summary>
		private uint[] counters = new uint[16];
		public SymbolDecoder()
		{
		}
		public void SetCurrentEpsilon(uint size)
		{
			tableSize = size;
		}
		public void DecodeSpanLambda(uint numPosStates)
		{
			for (uint i = 0u; i < numPosStates; i++)
			{
				RefreshByFillDWide(i);
			}
		}
		public void SetCurrentZeta(uint size)
		{
			tableSize = size;
		}
		public void DecodeSpanMu(uint numPosStates)
		{
			for (uint i = 0u; i < numPosStates; i++)
			{
				RefreshByFillM(i);
			}
		}
		public void DecodeSpanNu(uint numPosStates)
		{
			for (uint i = 0u; i < numPosStates; i++)
			{
				RefreshByFillD(i);
			}
		}
		public void SetCurrentEta(uint size)
		{
			tableSize = size;
		}
		private void RefreshByFillE(uint posState)
		{
			FillSegmentE(posState, tableSize, prices, posState * 272u);
			counters[posState] = tableSize;
		}
		public uint ReadTapKappa(uint symbol, uint posState)
		{
			return prices[posState * 272u + symbol];
		}
		private void RefreshByFillB(uint posState)
		{
			FillSegmentB(posState, tableSize, prices, posState * 272u);
			counters[posState] = tableSize;
		}
		public void UpdateRowTheta(BitCursor cursor, uint symbol, uint posState)
		{
			// This unqualified call binds to this class's SplitPathH. One UpdateRowTheta call
			// therefore decrements counters[posState] twice and can run a FillSegmentN rebuild
			// before its own check.
			SplitPathH(cursor, symbol, posState);
			if ((counters[posState] -= 1u) == 0u)
			{
				RefreshByFillN(posState);
			}
		}
		public void SetCurrentTheta(uint size)
		{
			tableSize = size;
		}
		public void UpdateRowIota(BitCursor cursor, uint symbol, uint posState)
		{
			base.SplitPathC(cursor, symbol, posState);
			if ((counters[posState] -= 1u) == 0u)
			{
				RefreshByFillM(posState);
			}
		}
		public void SetCurrentIota(uint size)
		{
			tableSize = size;
		}
		public void SetCurrentKappa(uint size)
		{
			tableSize = size;
		}
		public void DecodeSpanXi(uint numPosStates)
		{
			for (uint i = 0u; i < numPosStates; i++)
			{
				RefreshByFillE(i);
			}
		}
		public uint ReadTapLambda(uint symbol, uint posState)
		{
			return prices[posState * 272u + symbol];
		}
		public uint ReadTapMu(uint symbol, uint posState)
		{
			return prices[posState * 272u + symbol];
		}
		public void DecodeSpanOmicron(uint numPosStates)
		{
			for (uint i = 0u; i < numPosStates; i++)
			{
				RefreshByFillDWide(i);
			}
		}
		public uint ReadTapNu(uint symbol, uint posState)
		{
			return prices[posState * 272u + symbol];
		}
		public void DecodeSpanPi(uint numPosStates)
		{
			for (uint i = 0u; i < numPosStates; i++)
			{
				RefreshByFillC(i);
			}
		}
		public void SetCurrentLambda(uint size)
		{
			tableSize = size;
		}
		/// <summary>
		/// Hides the base SplitPathB. UpdateRowSigma and UpdateRowTau reach the base version
		/// explicitly through base.SplitPathB.
		/// </summary>
		public void SplitPathB(BitCursor cursor, uint symbol, uint posState)
		{
			base.SplitPathC(cursor, symbol, posState);
			if ((counters[posState] -= 1u) == 0u)
			{
				RefreshByFillDWide(posState);
			}
		}
		public void DecodeSpanRho(uint numPosStates)
		{
			for (uint i = 0u; i < numPosStates; i++)
			{
				RefreshByFillN(i);
			}
		}
		private void RefreshByFillCWide(uint posState)
		{
			FillSegmentC(posState, tableSize, prices, posState * 272u);
			counters[posState] = tableSize;
		}
		private void RefreshByFillBAlt(uint posState)
		{
			FillSegmentB(posState, tableSize, prices, posState * 272u);
			counters[posState] = tableSize;
		}
		/// <summary>
		/// SplitPathG is the base step here. UpdateRowMu and UpdateRowNu differ only in that step
		/// (G versus F) and both rebuild with FillSegmentC.
		/// </summary>
		public void UpdateRowMu(BitCursor cursor, uint symbol, uint posState)
		{
			SplitPathG(cursor, symbol, posState);
			if ((counters[posState] -= 1u) == 0u)
			{
				RefreshByFillCWide(posState);
			}
		}
		public uint ReadTapXi(uint symbol, uint posState)
		{
			return prices[posState * 272u + symbol];
		}
		public uint ReadTapOmicron(uint symbol, uint posState)
		{
			return prices[posState * 272u + symbol];
		}
		public uint ReadTapPi(uint symbol, uint posState)
		{
			return prices[posState * 272u + symbol];
		}
		public void UpdateRowNu(BitCursor cursor, uint symbol, uint posState)
		{
			SplitPathF(cursor, symbol, posState);
			if ((counters[posState] -= 1u) == 0u)
			{
				RefreshByFillCWide(posState);
			}
		}
		public void DecodeSpanSigma(uint numPosStates)
		{
			for (uint i = 0u; i < numPosStates; i++)
			{
				RefreshByFillD(i);
			}
		}
		public void UpdateRowXi(BitCursor cursor, uint symbol, uint posState)
		{
			// As in UpdateRowTheta, SplitPathH here is this class's version, so the counter drops
			// twice per call.
			SplitPathH(cursor, symbol, posState);
			if ((counters[posState] -= 1u) == 0u)
			{
				RefreshByFillDWide(posState);
			}
		}
		public void DecodeSpanTau(uint numPosStates)
		{
			for (uint i = 0u; i < numPosStates; i++)
			{
				RefreshByFillM(i);
			}
		}
		/// <summary>
		/// Hides the base SplitPathC, which UpdateRowIota and UpdateRowPhi call through base.
		/// </summary>
		public void SplitPathC(BitCursor cursor, uint symbol, uint posState)
		{
			// This class's SplitPathH decrements first. With a counter of 2, the two decrements
			// reach 0 here and FillSegmentD rebuilds the row. With a counter of 1, SplitPathH
			// refills by FillSegmentN and resets the counter to tableSize, so this decrement
			// leaves tableSize - 1.
			SplitPathH(cursor, symbol, posState);
			if ((counters[posState] -= 1u) == 0u)
			{
				RefreshByFillDWide(posState);
			}
		}
		public void SetCurrentNu(uint size)
		{
			tableSize = size;
		}
		private void RefreshByFillDAlt(uint posState)
		{
			FillSegmentD(posState, tableSize, prices, posState * 272u);
			counters[posState] = tableSize;
		}
		public void DecodeSpanUpsilon(uint numPosStates)
		{
			for (uint i = 0u; i < numPosStates; i++)
			{
				RefreshByFillM(i);
			}
		}
		public void SetCurrentXi(uint size)
		{
			tableSize = size;
		}
		private void RefreshByFillJ(uint posState)
		{
			FillSegmentJ(posState, tableSize, prices, posState * 272u);
			counters[posState] = tableSize;
		}
		public void UpdateRowPi(BitCursor cursor, uint symbol, uint posState)
		{
			SplitPathG(cursor, symbol, posState);
			if ((counters[posState] -= 1u) == 0u)
			{
				RefreshByFillC(posState);
			}
		}
		public void DecodeSpanPhi(uint numPosStates)
		{
			for (uint i = 0u; i < numPosStates; i++)
			{
				RefreshByFillBWide(i);
			}
		}
		public void DecodeSpanChi(uint numPosStates)
		{
			for (uint i = 0u; i < numPosStates; i++)
			{
				RefreshByFillDAlt(i);
			}
		}
		public void UpdateRowRho(BitCursor cursor, uint symbol, uint posState)
		{
			SplitPathF(cursor, symbol, posState);
			if ((counters[posState] -= 1u) == 0u)
			{
				RefreshByFillBAlt(posState);
			}
		}
		public void SetCurrentOmicron(uint size)
		{
			tableSize = size;
		}
		private void RefreshByFillBWide(uint posState)
		{
			FillSegmentB(posState, tableSize, prices, posState * 272u);
			counters[posState] = tableSize;
		}
		public void SetCurrentPi(uint size)
		{
			tableSize = size;
		}
		/// <summary>
		/// UpdateRowSigma and UpdateRowTau run the same base step and both rebuild with
		/// FillSegmentD, through RefreshByFillDAlt here and RefreshByFillD there.
		/// </summary>
		public void UpdateRowSigma(BitCursor cursor, uint symbol, uint posState)
		{
			base.SplitPathB(cursor, symbol, posState);
			if ((counters[posState] -= 1u) == 0u)
			{
				RefreshByFillDAlt(posState);
			}
		}
		public void UpdateRowTau(BitCursor cursor, uint symbol, uint posState)
		{
			base.SplitPathB(cursor, symbol, posState);
			if ((counters[posState] -= 1u) == 0u)
			{
				RefreshByFillD(posState);
			}
		}
		private void RefreshByFillDWide(uint posState)
		{
			FillSegmentD(posState, tableSize, prices, posState * 272u);
			counters[posState] = tableSize;
		}
		public void SetCurrentRho(uint size)
		{
			tableSize = size;
		}
		public void UpdateRowUpsilon(BitCursor cursor, uint symbol, uint posState)
		{
			SplitPathF(cursor, symbol, posState);
			if ((counters[posState] -= 1u) == 0u)
			{
				RefreshByFillM(posState);
			}
		}
		public void SetCurrentSigma(uint size)
		{
			tableSize = size;
		}
		private void RefreshByFillNAlt(uint posState)
		{
			FillSegmentN(posState, tableSize, prices, posState * 272u);
			counters[posState] = tableSize;
		}
		public void DecodeSpanPsi(uint numPosStates)
		{
			for (uint i = 0u; i < numPosStates; i++)
			{
				RefreshByFillDAlt(i);
			}
		}
		public void SetCurrentTau(uint size)
		{
			tableSize = size;
		}
		public uint ReadTapPhi(uint symbol, uint posState)
		{
			return prices[posState * 272u + symbol];
		}
		public uint ReadTapChi(uint symbol, uint posState)
		{
			return prices[posState * 272u + symbol];
		}
		/// <summary>
		/// Calls the base SplitPathC explicitly, skipping this class's SplitPathC along with its
		/// extra decrement and FillSegmentD rebuild.
		/// </summary>
		public void UpdateRowPhi(BitCursor cursor, uint symbol, uint posState)
		{
			base.SplitPathC(cursor, symbol, posState);
			if ((counters[posState] -= 1u) == 0u)
			{
				RefreshByFillBAlt(posState);
			}
		}
		public void SetCurrentUpsilon(uint size)
		{
			tableSize = size;
		}
		public void SetCurrentPhi(uint size)
		{
			tableSize = size;
		}
		/// <summary>
		/// DecodeSpanOmega and DecodeSpanEpsilon both seed rows through RefreshByFillNWide.
		/// </summary>
		public void DecodeSpanOmega(uint numPosStates)
		{
			for (uint i = 0u; i < numPosStates; i++)
			{
				RefreshByFillNWide(i);
			}
		}
		public uint ReadTapPsi(uint symbol, uint posState)
		{
			return prices[posState * 272u + symbol];
		}
		public void DecodeSpanAlphaPrime(uint numPosStates)
		{
			for (uint i = 0u; i < numPosStates; i++)
			{
				RefreshByFillCAlt(i);
			}
		}
		public uint ReadTapOmega(uint symbol, uint posState)
		{
			return prices[posState * 272u + symbol];
		}
		public void DecodeSpanBetaPrime(uint numPosStates)
		{
			for (uint i = 0u; i < numPosStates; i++)
			{
				RefreshByFillNAlt(i);
			}
		}
		public void SetCurrentChi(uint size)
		{
			tableSize = size;
		}
		/// <summary>
		/// SplitPathA is not declared in this class, so this is the base step and the counter drops
		/// once per call.
		/// </summary>
		public void SplitPathE(BitCursor cursor, uint symbol, uint posState)
		{
			SplitPathA(cursor, symbol, posState);
			if ((counters[posState] -= 1u) == 0u)
			{
				RefreshByFillDWide(posState);
			}
		}
		private void RefreshByFillNWide(uint posState)
		{
			FillSegmentN(posState, tableSize, prices, posState * 272u);
			counters[posState] = tableSize;
		}
		/// <summary>
		/// Seeds rows with FillSegmentC through RefreshByFillCAlt, as DecodeSpanBeta, DecodeSpanEta
		/// and DecodeSpanAlphaPrime also do.
		/// </summary>
		public void DecodeSpanGammaPrime(uint numPosStates)
		{
			for (uint i = 0u; i < numPosStates; i++)
			{
				RefreshByFillCAlt(i);
			}
		}
	}

	private partial class StepState
	{
		public CoderStates.ChannelContext Source;
		/// <summary>
		/// Written together with Phase by every setter below. The Hold methods, SetStateZeroLocked
		/// and StartHoldingZero set it true. Every other setter sets it false.
		/// </summary>
		public bool IsPending;
		public bool IsActive2;
		public uint RunLength;
		public uint Offset;
		public uint Width;
		public uint Phase2;
		/// <summary>
		/// The setters below only ever store 0, 1 or uint.MaxValue here. The queries compare
		/// against 0 or 1, so uint.MaxValue answers false to all of them.
		/// </summary>
		public uint Phase;
		public uint Stride;
		public uint Base;
		public uint Limit;
		public uint Count;
		/// <summary>
		/// True only when Phase is 1. IsPendingOne, IsOneFlagged, IsOneCheck and IsOneQuery make
		/// the same test, and all of them ignore IsPending.
		/// </summary>
		public bool IsStateOne()
		{
			return Phase == 1u;
		}
		/// <summary>
		/// Every setter writes both fields, so the state after a call never depends on the state
		/// before it.
		/// </summary>
		public void SetStateZeroLocked()
		{
			Phase = 0u;
			IsPending = true;
		}
		public void SetStateZeroUnlocked()
		{
			Phase = 0u;
			IsPending = false;
		}
		public void SetStateMaxUnlocked()
		{
			Phase = uint.MaxValue;
			IsPending = false;
		}
		public void SetStateOneUnlocked()
		{
			Phase = 1u;
			IsPending = false;
		}
		public void HoldAtZero()
		{
			Phase = 0u;
			IsPending = true;
		}
		/// <summary>
		/// The only query that tests for Phase 0. No query here reports IsPending or tests for
		/// uint.MaxValue.
		/// </summary>
		public bool IsStateZero()
		{
			return Phase == 0u;
		}
		public bool IsPendingOne()
		{
			return Phase == 1u;
		}
		public bool IsOneFlagged()
		{
			return Phase == 1u;
		}
		public void ClearToMax()
		{
			Phase = uint.MaxValue;
			IsPending = false;
		}
		/// <summary>
		/// Same result as HoldMaxAgain. ClearToMax, ResetToMax, MarkMaxUnlocked,
		/// SetStateMaxUnlocked and ClearMax instead pair uint.MaxValue with IsPending false.
		/// </summary>
		public void HoldAtMax()
		{
			Phase = uint.MaxValue;
			IsPending = true;
		}
		public void ResetToMax()
		{
			Phase = uint.MaxValue;
			IsPending = false;
		}
		public void ResetToZero()
		{
			Phase = 0u;
			IsPending = false;
		}
		public void MarkMaxUnlocked()
		{
			Phase = uint.MaxValue;
			IsPending = false;
		}
		public void MarkOneUnlocked()
		{
			Phase = 1u;
			IsPending = false;
		}
		/// <summary>
		/// The only setter that pairs Phase 1 with IsPending true. SetStateOneUnlocked and
		/// MarkOneUnlocked give Phase 1 with IsPending false.
		/// </summary>
		public void HoldAtOne()
		{
			Phase = 1u;
			IsPending = true;
		}
		public bool IsOneCheck()
		{
			return Phase == 1u;
		}
		public void StartHoldingZero()
		{
			Phase = 0u;
			IsPending = true;
		}
		public void ClearZero()
		{
			Phase = 0u;
			IsPending = false;
		}
		public bool IsOneQuery()
		{
			return Phase == 1u;
		}
		public void ReturnToZero()
		{
			Phase = 0u;
			IsPending = false;
		}
		/// <summary>
		/// Same result as HoldAtZero, StartHoldingZero and SetStateZeroLocked: Phase 0 with
		/// IsPending true.
		/// </summary>
		public void HoldZeroAgain()
		{
			Phase = 0u;
			IsPending = true;
		}
		public void HoldMaxAgain()
		{
			Phase = uint.MaxValue;
			IsPending = true;
		}
		public void ClearMax()
		{
			Phase = uint.MaxValue;
			IsPending = false;
		}
	}
}
