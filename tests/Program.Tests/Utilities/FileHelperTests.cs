using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Program.Tests.Utilities
{
	public class FileHelperTests : EngineTest
	{
		[Fact]
		public void WritesReadsAndMovesFiles()
		{
			string dir = Path.Combine(DataDir, "a", "b");
			string bytesPath = Path.Combine(dir, "f.bin");
			FileHelper.WriteBytes(bytesPath, new byte[] { 1, 2, 3 });
			Assert.Equal(new byte[] { 1, 2, 3 }, FileHelper.ReadBytes(bytesPath));
			Assert.Null(FileHelper.ReadBytesIfFound(Path.Combine(dir, "none")));

			string json = Path.Combine(DataDir, "c", "config.json");
			FileHelper.SaveJsonConfig(json, new Dictionary<string, int> { ["a"] = 1 });
			FileHelper.SaveJsonConfig(json, new Dictionary<string, int> { ["b"] = 2 });
			Assert.Equal("{\"b\":2}", FileHelper.ReadText(json));
			Assert.Equal(2, FileHelper.ReadJson<Dictionary<string, int>>(json)["b"]);
			FileHelper.OverwriteTextFile(json, "x");
			Assert.Equal("{\"b\":2}x", FileHelper.ReadText(json));

			string moved = Path.Combine(DataDir, "moved.bin");
			using (new FileStream(bytesPath, FileMode.Open, FileAccess.Read, FileShare.None))
			{
				Assert.True(FileHelper.IsFileLocked(bytesPath));
				Assert.False(FileHelper.MoveFileIfFree(bytesPath, moved));
				Assert.False(FileHelper.MoveFileIfAvailable(bytesPath, moved));
				Assert.False(FileHelper.MoveFileIfCanOpen(bytesPath, moved));
				Assert.False(FileHelper.ReplaceAndMove(bytesPath, moved));
				Assert.False(FileHelper.DeleteUnlockedFile(bytesPath));
				Assert.False(FileHelper.MoveFileChecked(bytesPath, moved));
				Assert.False(FileHelper.DeleteWritableFile(bytesPath));
			}
			Assert.False(File.Exists(moved));
			Assert.True(FileHelper.MoveFileIfFree(bytesPath, moved));
			Assert.True(FileHelper.MoveFileIfWritable(moved, bytesPath));
			Assert.True(FileHelper.MoveFileIfAvailable(bytesPath, moved));
			Assert.True(FileHelper.MoveFileIfFree(moved, bytesPath));
			Assert.True(FileHelper.MoveFileIfCanOpen(bytesPath, moved));
			Assert.True(FileHelper.ReplaceAndMove(moved, bytesPath));
			Assert.True(FileHelper.MoveFileChecked(bytesPath, moved));
			Assert.True(FileHelper.MoveFileIfWritable(moved, bytesPath));
			Assert.True(FileHelper.IsFileAvailable(bytesPath));
			Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(bytesPath));
			File.Copy(bytesPath, moved);
			Assert.True(FileHelper.DeleteUnlockedFile(moved));
			Assert.True(FileHelper.DeleteFreeFile(bytesPath));
			Assert.False(File.Exists(bytesPath));
			Assert.False(FileHelper.MoveFileChecked(bytesPath, moved));

			Directory.CreateDirectory(dir = Path.Combine(DataDir, "e"));
			Assert.True(FileHelper.DeleteEmptyDirectory(dir));
			Assert.False(FileHelper.DeleteEmptyDirectory(dir));
			Directory.CreateDirectory(dir);
			Assert.True(FileHelper.DeleteDirectoryQuiet(dir));
			Assert.False(FileHelper.DeleteDirectoryQuiet(dir));
			Assert.False(FileHelper.DeleteDirectoryIfExists(dir));
		}
	}
}
