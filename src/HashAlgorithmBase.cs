/*
 * Abstract HashAlgorithm base that sets the hash size to 128 bits and whose factory returns an
 * Md5Hash.
 */
using System.Runtime.InteropServices;
using System.Security.Cryptography;

[ComVisible(true)]
public abstract class HashAlgorithmBase : HashAlgorithm
{
	protected HashAlgorithmBase()
	{
		this.HashSizeValue = 128;
	}

	public static HashAlgorithmBase CreateDefault()
	{
		return new Md5Hash();
	}
}
