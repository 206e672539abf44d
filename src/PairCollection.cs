/*
 * Looks up pairs in a list set by derived classes, comparing names ordinally, so names that differ
 * only in case never match.
 */
using System;
using System.Collections.Generic;

public class PairCollection
{
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	List<NameValuePair> pairs;
	public List<NameValuePair> Pairs
	{
		[System.Runtime.CompilerServices.CompilerGenerated]
		get
		{
			return this.pairs;
		}
		[System.Runtime.CompilerServices.CompilerGenerated]
		protected set
		{
			this.pairs = value;
		}
	}

	public bool TryFindPairByName(string name, out NameValuePair pair)
	{
		pair = null;
		int num = 0;
		while (true)
		{
			if (num < Pairs.Count)
			{
				// Scans front to back and stops at the first match, so with duplicate names the
				// earliest pair wins; on a miss, pair stays null.
				if (string.CompareOrdinal(Pairs[num].Name, name) != 0)
				{
					num++;
					continue;
				}
				break;
			}
			return false;
		}
		pair = Pairs[num];
		return true;
	}

	public bool HasPairValued(string name, string alternativeName = "")
	{
		int num = 0;
		while (true)
		{
			if (num < Pairs.Count)
			{
				if (string.CompareOrdinal(Pairs[num].Name, name) != 0)
				{
					// A match on either name ends the scan with true; the pair's Value itself is
					// never checked.
					if (string.CompareOrdinal(Pairs[num].Name, alternativeName) != 0)
					{
						num++;
						continue;
					}
					break;
				}
				break;
			}
			return false;
		}
		return true;
	}
}
