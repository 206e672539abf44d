using System.Security.Cryptography;

/// <summary>The MD5 that HashAlgorithmBase.CreateDefault hands out, over the platform's incremental MD5.</summary>
public sealed class Md5Hash : HashAlgorithmBase
{
	private readonly IncrementalHash md5 = IncrementalHash.CreateHash(HashAlgorithmName.MD5);

	public override void Initialize()
	{
		md5.GetHashAndReset();
	}

	protected override void HashCore(byte[] array, int ibStart, int cbSize)
	{
		md5.AppendData(array, ibStart, cbSize);
	}

	protected override byte[] HashFinal()
	{
		return md5.GetHashAndReset();
	}
}
