/// <summary>
/// The buffers that Inflate and InflateBlocks work on: input from InputBuffer[NextIn] (AvailableBytesIn bytes),
/// output to OutputBuffer[NextOut] (AvailableBytesOut bytes free), with running totals, the Adler-32 of the output
/// and the last error message.
/// </summary>
internal sealed class ZStream
{
	public byte[] InputBuffer;

	public int NextIn;

	public int AvailableBytesIn;

	public long TotalBytesIn;

	public byte[] OutputBuffer;

	public int NextOut;

	public int AvailableBytesOut;

	public long TotalBytesOut;

	public string Message;

	public uint Adler32;
}
