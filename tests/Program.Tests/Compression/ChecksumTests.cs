using System;
using System.Text;
using Xunit;

namespace Program.Tests.Compression
{
	public class ChecksumTests
	{
		[Fact]
		public void ChecksumsAndHashesGiveTheKnownValues()
		{
			byte[] wikipedia = Encoding.ASCII.GetBytes("Wikipedia");
			Assert.Equal(0x11E60398u, AdlerChecksum.ComputeChecksumShift16B(1u, wikipedia, 0, wikipedia.Length));
			byte[] digits = Encoding.ASCII.GetBytes("123456789");
			Assert.Equal(0xCBF43926u, Crc32Calculator.Update(Crc32Calculator.Update(0u, digits, 0, 4), digits, 4, 5));
			Assert.Equal(0x02CC5D05u, SeededHash32.ComputeHashWithPrimes(new byte[0], 0, 0u));
			Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Convert.ToHexStringLower(HashAlgorithmBase.CreateDefault().ComputeHash(Encoding.ASCII.GetBytes("abc"))));
		}
	}
}
