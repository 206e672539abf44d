/// <summary>The gzip member framing around raw deflate data: header, output check, trailer.</summary>
internal interface DecoderBase
{
	bool ReadGzipMemberHeader(BitReader input);

	bool ReadLittleEndianCrc(BitReader input);

	void ConsumeBlock(byte[] buffer, int offset, int count);

	void VerifyCrcAndSize();
}
