using System.IO;
using System.IO.Compression;

public enum CompressionDirection
{
    Compress,
    Decompress
}

/// <summary>Decodes HTTP "deflate" content (zlib data).</summary>
internal class DeflateDecodeStream : Stream
{
    private readonly ZLibStream inner;

    public DeflateDecodeStream(Stream source, CompressionDirection direction)
    {
        inner = new ZLibStream(source, CompressionMode.Decompress, true);
    }

    public override int Read(byte[] buffer, int offset, int count) => inner.Read(buffer, offset, count);
    public override bool CanRead => true;
    public override bool CanSeek => false;
    public override bool CanWrite => false;
    public override long Length => throw new System.NotSupportedException();
    public override long Position { get => throw new System.NotSupportedException(); set => throw new System.NotSupportedException(); }
    public override void Flush() { }
    public override long Seek(long offset, SeekOrigin origin) => throw new System.NotSupportedException();
    public override void SetLength(long value) => throw new System.NotSupportedException();
    public override void Write(byte[] buffer, int offset, int count) => throw new System.NotSupportedException();
}
