using System;
using System.IO;

/// <summary>
/// A read-only stream of the bytes of gzip data (RFC 1952, HTTP's "gzip"): GzipStreamDecoder reads the member header
/// and checks the trailer's CRC-32 and size; the raw deflate data between them goes through Inflate.
/// </summary>
internal class GzipDecodeStream : DeflateDecodeStream
{
	private readonly GzipStreamDecoder gzip = new GzipStreamDecoder();

	private readonly BitReader reader = new BitReader();

	public GzipDecodeStream(Stream source, CompressionDirection direction) : base(source, false)
	{
	}

	protected override bool ReadHeader()
	{
		return ReadFraming(gzip.ReadGzipMemberHeader);
	}

	protected override bool ReadTrailer()
	{
		if (!ReadFraming(gzip.ReadLittleEndianCrc))
		{
			return false;
		}
		gzip.VerifyCrcAndSize();
		return true;
	}

	protected override void OnData(byte[] buffer, int offset, int count)
	{
		gzip.ConsumeBlock(buffer, offset, count);
	}

	private bool ReadFraming(Func<BitReader, bool> read)
	{
		reader.SetInput(z.InputBuffer, z.NextIn, z.AvailableBytesIn);
		bool done = read(reader);
		int used = z.AvailableBytesIn - reader.AvailableBytes;
		z.NextIn += used;
		z.AvailableBytesIn -= used;
		return done;
	}
}
