using System;

/// <summary>
/// The project's hidden strings stay hidden: there is no key here, and a block is handed on undecoded, as an opaque
/// token.
/// </summary>
public static class RsaBlockDecoder
{
	public static string DecryptMessageHead1Cut2Tail1Cut2Start0Copy0(byte[] block, bool flag)
	{
		return Convert.ToBase64String(block);
	}
}
