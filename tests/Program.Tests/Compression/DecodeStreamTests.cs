using System.IO;
using System.IO.Compression;
using InvalidDataException = Unity.IO.Compression.InvalidDataException;
using Xunit;
using static Program.Tests.Compression.ZlibTests;

namespace Program.Tests.Compression
{
	public class DecodeStreamTests
	{
		private static byte[] ReadAll(Stream stream)
		{
			var output = new MemoryStream();
			stream.CopyTo(output, 1024);
			return output.ToArray();
		}

		[Fact]
		public void DecodeStreamsGiveTheOriginalBytes()
		{
			byte[] data = Sample();
			byte[] gzip = Pack(data, s => new GZipStream(s, CompressionLevel.Optimal));
			Assert.Equal(data, ReadAll(new GzipDecodeStream(new MemoryStream(gzip), CompressionDirection.Decompress)));
			byte[] zlib = Pack(data, s => new ZLibStream(s, CompressionLevel.Optimal));
			Assert.Equal(data, ReadAll(new DeflateDecodeStream(new MemoryStream(zlib), CompressionDirection.Decompress)));
		}

		[Fact]
		public void GzipDecodeStreamChecksTheHeaderAndTrailer()
		{
			byte[] gzip = Pack(Sample(), s => new GZipStream(s, CompressionLevel.Fastest));
			gzip[^8] ^= 1;
			Assert.Equal("Invalid CRC", Assert.Throws<InvalidDataException>(() => ReadAll(new GzipDecodeStream(new MemoryStream(gzip), CompressionDirection.Decompress))).Message);
			gzip[0] = 0;
			Assert.Equal("Corrupted gzip header", Assert.Throws<InvalidDataException>(() => ReadAll(new GzipDecodeStream(new MemoryStream(gzip), CompressionDirection.Decompress))).Message);
		}
	}
}
