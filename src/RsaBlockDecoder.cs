using System;

/// <summary>
/// Hands an encrypted block on as an opaque token (its Base64 text); it holds no key and decrypts nothing.
/// </summary>
public static class RsaBlockDecoder
{
	public static string DecryptMessageHead1Cut2Tail1Cut2Start0Copy0(byte[] block, bool flag)
	{
		return Convert.ToBase64String(block);
	}
}
