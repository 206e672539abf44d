using System.Diagnostics;
using System.IO;
using Xunit;

namespace Program.Tests.Compression
{
	public class ArchiveTests : EngineTest
	{
		[Fact]
		public void SelravexZipTestRoundTripsTheFileThroughLzma()
		{
			string output = RunPlayer("--seconds", "1", "SelravexZipTest");

			Assert.Contains("source file is exsists = False\n-unzipping\n", output);
			Assert.Contains("source file is exsists = True\ncontent = 'alloha ha ha'\n", output);
			// The archive is a plain .lzma file that xz reads.
			var xz = Process.Start(new ProcessStartInfo("xz", "--format=lzma -dc " + Path.Combine(DataDir, "test.zip")) { RedirectStandardOutput = true });
			Assert.Equal("alloha ha ha", xz.StandardOutput.ReadToEnd());
			xz.WaitForExit();
			Assert.Equal(0, xz.ExitCode);
			// An empty file comes back empty.
			string empty = Path.Combine(DataDir, "empty.txt"), packed = Path.Combine(DataDir, "empty.zip");
			File.WriteAllBytes(empty, new byte[0]);
			ArchiveHelper.CompressFile(packed, empty, ArchiveHelper.CompressionType.LZMA);
			File.Delete(empty);
			ArchiveHelper.DecompressFile(packed, empty, ArchiveHelper.CompressionType.LZMA);
			Assert.Empty(File.ReadAllBytes(empty));
		}
	}
}
