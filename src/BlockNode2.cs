using System;
using System.Collections.Generic;

/// <summary>
/// The dictionary node of the plist tree: string keys to child nodes, kept in key order.
/// </summary>
public class BlockNode2 : ConfigNode
{
	private readonly SortedDictionary<string, ConfigNode> entries = new SortedDictionary<string, ConfigNode>(StringComparer.Ordinal);

	public BlockNode2()
	{
	}

	public IEnumerable<KeyValuePair<string, ConfigNode>> Entries => entries;

	public new ConfigNode this[string key]
	{
		get
		{
			return entries[key];
		}
		set
		{
			entries[key] = value;
		}
	}

	public new ConfigNode GetChild5(string key) => this[key];

	public void SetEntry(string key, ConfigNode value) => this[key] = value;

	public void AddEntry(string key, ConfigNode value) => SetEntry(key, value);
}
