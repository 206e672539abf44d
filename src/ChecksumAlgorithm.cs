/// <summary>The gzip member framing when writing: header bytes, the data's check, trailer bytes.</summary>
internal interface ChecksumAlgorithm
{
	byte[] GetHeaderBytesOne();

	void AddBytesFourteen(byte[] buffer, int offset, int count);

	byte[] GetTrailerEight();
}
