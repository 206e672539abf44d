using System;
using System.IO;

/// <summary>The direction of a decode stream: they only decompress.</summary>
public enum CompressionDirection
{
	Decompress
}

/// <summary>
/// A read-only stream of the bytes inflated from zlib data (RFC 1950, HTTP's "deflate"), decoded by the project's own
/// Inflate and InflateBlocks. Subclasses read a framing around the deflate data.
/// </summary>
internal class DeflateDecodeStream : Stream
{
	private enum Stage
	{
		Header,
		Body,
		Trailer,
		End
	}

	private readonly Stream source;

	private readonly Inflate inflate;

	protected readonly ZStream z = new ZStream { InputBuffer = new byte[8192] };

	private Stage stage;

	public DeflateDecodeStream(Stream source, CompressionDirection direction) : this(source, true)
	{
	}

	protected DeflateDecodeStream(Stream source, bool zlibHeader)
	{
		this.source = source;
		inflate = new Inflate(zlibHeader);
		inflate.InitWindow(z, 15);
	}

	/// <summary>Reads the framing before the deflate data from z's input; false while it needs more.</summary>
	protected virtual bool ReadHeader()
	{
		return true;
	}

	/// <summary>Reads and checks the framing after the deflate data from z's input; false while it needs more.</summary>
	protected virtual bool ReadTrailer()
	{
		return true;
	}

	/// <summary>Sees the bytes that a Read hands out.</summary>
	protected virtual void OnData(byte[] buffer, int offset, int count)
	{
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		z.OutputBuffer = buffer;
		z.NextOut = offset;
		z.AvailableBytesOut = count;
		while (stage != Stage.End && z.NextOut == offset && count > 0)
		{
			if (z.AvailableBytesIn == 0)
			{
				z.NextIn = 0;
				z.AvailableBytesIn = source.Read(z.InputBuffer, 0, z.InputBuffer.Length);
			}
			bool hadInput = z.AvailableBytesIn > 0;
			bool done;
			switch (stage)
			{
				case Stage.Header:
					done = ReadHeader();
					break;
				case Stage.Body:
					done = inflate.DecodeZlib(FlushMode.None) == 1;
					break;
				default:
					done = ReadTrailer();
					break;
			}
			if (done)
			{
				stage++;
			}
			else if (!hadInput && z.NextOut == offset)
			{
				throw new EndOfStreamException("The compressed data ends early.");
			}
		}
		int n = z.NextOut - offset;
		OnData(buffer, offset, n);
		return n;
	}

	public override bool CanRead
	{
		get { return true; }
	}

	public override bool CanSeek
	{
		get { return false; }
	}

	public override bool CanWrite
	{
		get { return false; }
	}

	public override long Length
	{
		get { throw new NotSupportedException(); }
	}

	public override long Position
	{
		get { throw new NotSupportedException(); }
		set { throw new NotSupportedException(); }
	}

	public override void Flush()
	{
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		throw new NotSupportedException();
	}

	public override void SetLength(long value)
	{
		throw new NotSupportedException();
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		throw new NotSupportedException();
	}
}
