using System.IO;
using System.IO.Compression;

/// <summary>Decodes HTTP "gzip" content.</summary>
internal class GzipDecodeStream : GZipStream
{
    public GzipDecodeStream(Stream source, CompressionDirection direction) : base(source, CompressionMode.Decompress, true)
    {
    }
}
