using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Xunit;

namespace Program.Tests.Compression
{
	public class ZlibTests
	{
		// Text that compresses into matches and literals, then random bytes that .NET stores as they are.
		internal static byte[] Sample()
		{
			var random = new Random(7);
			byte[] noise = new byte[70000];
			random.NextBytes(noise);
			string text = string.Concat(Enumerable.Range(0, 3000).Select(i => "line " + random.Next(500) + " of the sample;\n"));
			return Encoding.ASCII.GetBytes(text).Concat(noise).ToArray();
		}

		internal static byte[] Pack(byte[] data, Func<Stream, Stream> compressor)
		{
			var packed = new MemoryStream();
			using (Stream stream = compressor(packed))
				stream.Write(data, 0, data.Length);
			return packed.ToArray();
		}

		// Feeds the input 1000 bytes at a time and takes the output 3000 bytes at a time.
		private static byte[] InflateInPieces(byte[] packed, bool zlib)
		{
			var z = new ZStream { InputBuffer = packed, OutputBuffer = new byte[3000] };
			var inflate = new Inflate(zlib);
			inflate.InitWindow(z, 15);
			var output = new MemoryStream();
			int end = 0, result;
			do
			{
				if (z.AvailableBytesIn == 0)
				{
					z.AvailableBytesIn = Math.Min(1000, packed.Length - end);
					end += z.AvailableBytesIn;
				}
				z.NextOut = 0;
				z.AvailableBytesOut = z.OutputBuffer.Length;
				result = inflate.DecodeZlib(FlushMode.None);
				output.Write(z.OutputBuffer, 0, z.NextOut);
				if (result == -5 && end == packed.Length)
					throw new EndOfStreamException();
			}
			while (result != 1);
			return output.ToArray();
		}

		[Fact]
		public void InflateDecodesZlibAndRawDeflateInPieces()
		{
			byte[] data = Sample();
			Assert.Equal(data, InflateInPieces(Pack(data, s => new ZLibStream(s, CompressionLevel.Optimal)), true));
			Assert.Equal(data, InflateInPieces(Pack(data, s => new DeflateStream(s, CompressionLevel.Fastest)), false));
		}

		[Fact]
		public void InflateRejectsABadHeaderOrChecksum()
		{
			byte[] packed = Pack(Sample(), s => new ZLibStream(s, CompressionLevel.SmallestSize));
			byte[] badHeader = (byte[])packed.Clone();
			badHeader[1] ^= 1;
			Assert.Equal("Bad state (incorrect header check)", Assert.Throws<InflateException>(() => InflateInPieces(badHeader, true)).Message);
			packed[^1] ^= 1;
			Assert.Equal("Bad state (incorrect data check)", Assert.Throws<InflateException>(() => InflateInPieces(packed, true)).Message);
		}
	}
}
