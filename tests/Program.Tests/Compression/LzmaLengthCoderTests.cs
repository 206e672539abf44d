using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Program.Tests.Compression
{
	public class LzmaLengthCoderTests
	{
		[Fact]
		public void SegmentGeneratorEncodesLengthsThatTheDecoderBlocksReadBack()
		{
			// The length coder is private to CipherEngine, the LZMA encoder.
			Type type = typeof(CipherEngine).GetNestedType("SegmentGenerator", BindingFlags.NonPublic);
			object coder = Activator.CreateInstance(type, true);
			void Call(string name, params object[] args) => type.GetMethod(name).Invoke(coder, args);
			Call("ResetState", 16u);

			// Prices at probability 1/2: 64 for each bit coded.
			uint[] prices = new uint[272];
			Call("FillSegmentN", 3u, 272u, prices, 0u);
			Assert.Equal(4 * 64u, prices[7]);
			Assert.Equal(5 * 64u, prices[8]);
			Assert.Equal(10 * 64u, prices[271]);

			var random = new Random(3);
			var symbols = new (uint length, uint posState)[5000];
			var packed = new MemoryStream();
			var cursor = new BitCursor();
			cursor.Init(packed);
			for (int i = 0; i < symbols.Length; i++)
			{
				symbols[i] = ((uint)random.Next(272), (uint)random.Next(16));
				Call("SplitPathH", cursor, symbols[i].length, symbols[i].posState);
			}
			cursor.FlushData();

			var decoder = new RangeDecoder();
			decoder.Init(new MemoryStream(packed.ToArray()));
			BitProbability choice = default, choice2 = default;
			choice.ResetProbabilityTo1024();
			choice2.ResetProbabilityTo1024();
			var low = new BitTree[16];
			var mid = new BitTree[16];
			for (int i = 0; i < 16; i++)
			{
				low[i] = new BitTree(3);
				low[i].ResetKpknAll();
				mid[i] = new BitTree(3);
				mid[i].ResetKpknAll();
			}
			var high = new BitTree(8);
			high.ResetKpknAll();
			foreach (var (length, posState) in symbols)
			{
				uint decoded = choice.DecodeBitShift11(decoder) == 0 ? low[posState].DecodeTreeMeppSelf(decoder)
					: choice2.DecodeBitShift11(decoder) == 0 ? 8 + mid[posState].DecodeTreeMeppSelf(decoder)
					: 16 + high.DecodeTreeMeppSelf(decoder);
				Assert.Equal(length, decoded);
			}

			// The price table keeps one 272-wide row per posState; a row refreshed for posState 1
			// lands in its own row.
			Type rowsType = typeof(CipherEngine).GetNestedType("SymbolDecoder", BindingFlags.NonPublic);
			object rows = Activator.CreateInstance(rowsType, true);
			object Rows(string name, params object[] args) => rowsType.GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(rows, args);
			Rows("ResetState", 16u);
			Rows("SetCurrentAlpha", 272u);
			Rows("RefreshByFillC", 1u);
			Assert.Equal(4 * 64u, Rows("ReadTapAlpha", 7u, 1u));
			Assert.Equal(10 * 64u, Rows("ReadTapAlpha", 271u, 1u));
			Assert.Equal(4 * 64u, Rows("ReadTapBeta", 7u, 1u));
			var span = System.Threading.Tasks.Task.Run(() => Rows("DecodeSpanPi", 2u));
			Assert.True(span.Wait(5000));
			Rows("DecodeSpanAlphaPrime", 2u);
			Assert.Equal(10 * 64u, Rows("ReadTapAlpha", 30u, 0u));
			Assert.Equal(4 * 64u, Rows("ReadTapIota", 7u, 1u));
			rows = Activator.CreateInstance(rowsType, true);
			Rows("ResetState", 16u);
			Rows("SetCurrentAlpha", 272u);
			Rows("DecodeSpanGamma", 2u);
			Assert.Equal(4 * 64u, Rows("ReadTapAlpha", 7u, 0u));
			// With a table of one symbol, each update rebuilds the row from the adapted model.
			Rows("SetCurrentAlpha", 1u);
			Rows("DecodeSpanPi", 2u);
			cursor = new BitCursor();
			cursor.Init(new MemoryStream());
			Rows("UpdateRowPi", cursor, 0u, 1u);
			Assert.True((uint)Rows("ReadTapAlpha", 0u, 1u) < 4 * 64u);
		}
	}
}
