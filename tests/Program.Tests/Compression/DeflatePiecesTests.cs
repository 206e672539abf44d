using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Xunit;
using static Program.Tests.Compression.ZlibTests;

namespace Program.Tests.Compression
{
	public class DeflatePiecesTests
	{
		[Fact]
		public void LzMatchEncoderTokensRebuildTheInput()
		{
			byte[] data = Sample();
			var encoder = new LzMatchEncoder();
			var sink = new SymbolSink();
			var rebuilt = new List<byte>();
			int read = 0, matches = 0;
			while (read < data.Length || encoder.UnreadByteCount > 0)
			{
				int count = Math.Min(encoder.FreeBlockSpace, data.Length - read);
				encoder.AppendInputBlock(data, read, count);
				read += count;
				encoder.EncodeTokenDelta(sink);
				if (sink.Kind != SymbolKind.HasMatch)
					rebuilt.Add(sink.Literal);
				if (sink.Kind != SymbolKind.HasSymbol)
				{
					matches++;
					for (int i = 0; i < sink.Length; i++)
						rebuilt.Add(rebuilt[rebuilt.Count - sink.Distance - 1]);
				}
			}
			Assert.Equal(data, rebuilt.ToArray());
			Assert.True(matches > 1000);
		}

		[Fact]
		public void StoredBlocksWithGzipFramingMakeAGzipThatDotNetReads()
		{
			byte[] data = Sample();
			var gzip = new GzipChecksum(6);
			var output = new MemoryStream();
			output.Write(gzip.GetHeaderBytesOne());
			gzip.AddBytesFourteen(data, 0, data.Length);
			var source = new SourceWindow { Buffer = data, Offset = 0, Count = data.Length };
			var writer = new BitWriter();
			byte[] block = new byte[70000];
			while (source.Count > 0)
			{
				writer.AttachBufferReset(block);
				new SymbolEncoder().EncodeSegment39(source, writer, source.Count <= 65531);
				output.Write(block, 0, writer.Offset);
			}
			output.Write(gzip.GetTrailerEight());

			output.Position = 0;
			var inflated = new MemoryStream();
			new GZipStream(output, CompressionMode.Decompress).CopyTo(inflated);
			Assert.Equal(data, inflated.ToArray());
		}
	}
}
