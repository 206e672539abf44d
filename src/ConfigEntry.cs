using System.Collections.Generic;
using System.Diagnostics;

public class ConfigEntry
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string category;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string tag;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string path;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string name;

	public string Name
	{
		get
		{
			return name;
		}
		private set
		{
			name = value;
		}
	}

	internal ConfigEntry(string text)
	{
		string[] array = text.Split('|');
		Name = array[0];
		Path = array[1];
		if (array[2].Contains(" "))
		{
			string[] array2 = array[2].Split(' ');
			Category = array2[0];
			Tag = array2[1];
		}
		else
		{
			Category = array[2];
			Tag = string.Empty;
		}
	}

	public string Tag
	{
		get
		{
			return tag;
		}
		private set
		{
			tag = value;
		}
	}

	internal ConfigEntry(string entryName, string entryPath, string entryTag, string entryCategory)
	{
		Category = entryCategory;
		Tag = entryTag;
		Path = entryPath;
		Name = entryName;
	}

	// The social user's names: Name is the uid, Path the photo URL, Category and Tag the first and last name.
	public string Uid => Name;
	public string UserId => Name;
	public string Photo => Path;
	public string FirstName => Category;
	public string LastName => Tag;

	internal static bool IsNotNullFifth(ConfigEntry entry)
	{
		return entry != null;
	}

	internal static Dictionary<string, ConfigEntry> ParseByCaretKey(string text)
	{
		Dictionary<string, ConfigEntry> dictionary = new Dictionary<string, ConfigEntry>();
		char[] obj = "^".ToCharArray();
		string[] array = text.Split(obj, System.StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < array.Length; i++)
		{
			ConfigEntry entry = new ConfigEntry(array[i]);
			if (!dictionary.ContainsKey(entry.Name))
			{
				dictionary.Add(entry.Name, entry);
			}
			else
			{
				dictionary[entry.Name] = entry;
			}
		}
		return dictionary;
	}

	public string Category
	{
		get
		{
			return category;
		}
		private set
		{
			category = value;
		}
	}

	public string Path
	{
		get
		{
			return path;
		}
		private set
		{
			path = value;
		}
	}
}
