/*
 * Wraps a Uri and caches its file name, base name and extension, all taken once from LocalPath in
 * the constructor.
 */
using System;
using System.IO;

public class FileUri : Uri
{
	private readonly string baseName;

	private readonly string fileName;

	private readonly string extension;

	public string Extension
	{
		get
		{
			return extension;
		}
	}

	public override string ToString()
	{
		return "SelravexUri [" + OriginalString + "]";
	}

	public string BaseName
	{
		get
		{
			return baseName;
		}
	}

	public FileUri([JetBrains.Annotations.NotNull] string uriString) : base(uriString)
	{
		baseName = Path.GetFileNameWithoutExtension(LocalPath);
		fileName = Path.GetFileName(LocalPath);
		// The extension keeps its leading dot, so "a/b.txt" gives ".txt".
		extension = Path.GetExtension(LocalPath);
	}

	public string FileName
	{
		get
		{
			return fileName;
		}
	}
}
