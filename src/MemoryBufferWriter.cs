/*
 * Collects downloaded chunks in an in-memory byte list and hands them out as a fresh array
 * whenever the base class asks for the data.
 */
using System.Collections.Generic;

public class MemoryBufferWriter : ChunkedDownloadHandler {
    private readonly List<byte> buffer;

    protected override byte[] GetData() {
        return buffer.ToArray();
    }

    public MemoryBufferWriter(FileUri uri) : base(uri) {
        buffer = new List<byte>();
    }

    protected override void OnDataWritten(byte[] data, int offset, int count) {
        buffer.Capacity += count;
        for (var i = 0; i < count; i++) {
            buffer.Add(data[i]);
        }
    }
}
