using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

/// <summary>
/// Packs one file into an archive and back. LZMA writes the plain .lzma layout: the 5 coder property bytes, the
/// unpacked size as a little-endian int64, then the LZMA stream.
/// </summary>
public static class ArchiveHelper
{
	public enum CompressionType
	{
		LZMA
	}

	public static void CompressFile(string archivePath, string sourcePath, CompressionType type)
	{
		byte[] data = File.ReadAllBytes(sourcePath);
		using (FileStream output = File.Create(archivePath))
		{
			LzmaStream lzma = new LzmaStream(new LzmaEncoderProperties(), false, output);
			output.Write(lzma.Properties, 0, 5);
			output.Write(BitConverter.GetBytes((long)data.Length), 0, 8);
			lzma.Write(data, 0, data.Length);
			lzma.Dispose();
		}
	}

	public static void DecompressFile(string archivePath, string targetPath, CompressionType type)
	{
		using (FileStream input = File.OpenRead(archivePath))
		{
			byte[] header = new byte[13];
			input.ReadExactly(header, 0, header.Length);
			byte[] properties = new byte[5];
			Array.Copy(header, properties, 5);
			using (LzmaStream lzma = new LzmaStream(properties, input, -1, BitConverter.ToInt64(header, 5)))
			using (FileStream output = File.Create(targetPath))
			{
				lzma.CopyTo(output);
			}
		}
	}
}
