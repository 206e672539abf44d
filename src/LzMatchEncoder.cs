/*
 * Finds repeated byte runs in a byte window and writes each step into a SymbolSink as a literal, a
 * back-reference, or a literal followed by a back-reference. Callers append input at end, then
 * call EncodeTokenDelta repeatedly. Each call hashes three bytes at position, links position into
 * the head and prev chains, and walks those chains in FindLongestMatch. Matches of 3 to 6 bytes
 * are compared with a match one byte later before they are used. When position reaches
 * BufferLimit, SlideWindow moves the newest WindowSize bytes to the front.
 */
using System;

class LzMatchEncoder
{
	private byte[] window;
	private int position;
	private int end;
	private const int HashShift = 4;
	private const int HashSize = 2048;
	private const int HashMask = 2047;
	private const int WindowSize = 8192;
	private const int WindowMask = 8191;
	private const int BufferLimit = 16384;
	internal const int MaxMatchLength = 258;
	internal const int MinMatchLength = 3;
	private const int MaxChainLength = 32;
	private const int GoodLength = 4;
	private const int NiceLength = 32;
	private const int LazyMatchLimit = 6;
	/// <summary>
	/// head holds the newest position per hash bucket, and prev links each position to the earlier
	/// one in its bucket. Zero ends a chain, and positions start at WindowSize, so before a slide
	/// no real position is zero.
	/// </summary>
	private ushort[] prev;
	private ushort[] head;
	public LzMatchEncoder()
	{
		AllocateBuffers();
	}
	/// <summary>
	/// Moves position to count - 1 bytes ahead, inserting each position it passes; when count or
	/// fewer bytes remain, it moves without inserting.
	/// </summary>
	private void SkipAndInsert(ref uint hash, int count)
	{
		if (end - position <= count)
		{
			position += count - 1;
		}
		else
		{
			while ((count = count - 1) > 0)
			{
				InsertString(ref hash);
				position++;
			}
		}
	}

	/// <summary>
	/// Copies count bytes to end and advances end; Array.Copy throws if end + count passes the
	/// window length.
	/// </summary>
	public void AppendInputBlock(byte[] buffer, int offset, int count)
	{
		Array.Copy(buffer, offset, window, end, count);
		end += count;
	}
	public void AppendInputChunk(byte[] buffer, int offset, int count)
	{
		Array.Copy(buffer, offset, window, end, count);
		end += count;
	}
	public SourceWindow CurrentWindowView
	{
		get
		{
			return new SourceWindow
			{
				Buffer = window, 
				Offset = position, 
				Count = end - position
			};
		}
	}
	public void AppendInputRange(byte[] buffer, int offset, int count)
	{
		Array.Copy(buffer, offset, window, end, count);
		end += count;
	}
	public void AppendInputSlice(byte[] buffer, int offset, int count)
	{
		Array.Copy(buffer, offset, window, end, count);
		end += count;
	}
	internal bool EncodeTokenDelta(SymbolSink sink)
	{
		// For bytes 0x41 and 0x42 the hash becomes 0x41, then (0x41 << 4) ^ 0x42 = 0x452;
		// InsertString folds in the third byte.
		uint hash = UpdateHash(0u, window[position]);
		hash = UpdateHash(hash, window[position + 1]);
		int matchLength;
		int matchDistance = 0;
		if (end - position <= 3)
		{
			matchLength = 0;
		}
		else
		{
			int chainHead = (int)InsertString(ref hash);
			if (chainHead != 0)
			{
				matchLength = FindLongestMatch(chainHead, out matchDistance, 32, 32);
				// The compare can read bytes beyond end, so the length is clamped to the bytes
				// actually present.
				if (position + matchLength > end)
				{
					matchLength = end - position;
				}
			}
			else
			{
				matchLength = 0;
			}
		}
		if (matchLength < 3)
		{
			sink.Kind = SymbolKind.HasSymbol;
			sink.Literal = window[position];
			position++;
		}
		else
		{
			position++;
			if (matchLength <= 6)
			{
				int nextLength;
				int nextDistance = 0;
				int nextHead = (int)InsertString(ref hash);
				if (nextHead != 0)
				{
					// The later match is searched with a chain of 8 when the first match already
					// has 4 or more bytes.
					nextLength = FindLongestMatch(nextHead, out nextDistance, matchLength < 4 ? 32 : 8, 32);
					if (position + nextLength > end)
					{
						nextLength = end - position;
					}
				}
				else
				{
					nextLength = 0;
				}
				if (nextLength > matchLength)
				{
					sink.Kind = SymbolKind.HasSymbolAndMatch;
					sink.Literal = window[position - 1];
					sink.Distance = nextDistance;
					sink.Length = nextLength;
					position++;
					matchLength = nextLength;
					SkipAndInsert(ref hash, matchLength);
				}
				else
				{
					sink.Kind = SymbolKind.HasMatch;
					sink.Distance = matchDistance;
					sink.Length = matchLength;
					// position has already advanced twice, so one byte fewer is skipped: for
					// length 5 at p, SkipAndInsert(4) inserts p+2 to p+4 and leaves position at
					// p+5.
					matchLength--;
					position++;
					SkipAndInsert(ref hash, matchLength);
				}
			}
			else
			{
				sink.Kind = SymbolKind.HasMatch;
				sink.Distance = matchDistance;
				sink.Length = matchLength;
				SkipAndInsert(ref hash, matchLength);
			}
		}
		if (position == BufferLimit)
		{
			SlideWindow();
		}
		return true;
	}
	/// <summary>
	/// Subtracts WindowSize from every head and prev entry, and entries that reach zero or below
	/// become 0.
	/// </summary>
	public void SlideWindow()
	{
		Array.Copy(window, position - WindowSize, window, 0, WindowSize);
		int index = 0;
		for (; index < HashSize; index++)
		{
			int shifted = head[index] - WindowSize;
			if (shifted <= 0)
			{
				head[index] = 0;
			}
			else
			{
				head[index] = (ushort)shifted;
			}
		}
		index = 0;
		for (; index < WindowSize; index++)
		{
			long shifted = prev[index] - 8192L;
			if (shifted <= 0L)
			{
				prev[index] = 0;
			}
			else
			{
				prev[index] = (ushort)shifted;
			}
		}
		position = WindowSize;
		end = position;
	}

	private uint UpdateHash(uint hash, byte value)
	{
		return hash << 4 ^ (uint)value;
	}
	public void ResetToDefault()
	{
		AllocateBuffers();
	}
	public void AppendInputTail(byte[] buffer, int offset, int count)
	{
		Array.Copy(buffer, offset, window, end, count);
		end += count;
	}
	private void AllocateBuffers()
	{
		window = new byte[16646];
		prev = new ushort[8450];
		head = new ushort[2048];
		position = 8192;
		end = position;
	}
	public void AppendInputSpan(byte[] buffer, int offset, int count)
	{
		Array.Copy(buffer, offset, window, end, count);
		end += count;
	}

	private uint InsertString(ref uint hash)
	{
		hash = UpdateHash(hash, window[position + 2]);
		// Puts position at the front of its bucket and returns the previous head, or 0.
		uint chainHead = head[hash & 2047u];
		head[hash & 2047u] = (ushort)position;
		prev[position & WindowMask] = (ushort)chainHead;
		return chainHead;
	}
	public int UnreadByteCount
	{
		get
		{
			return end - position;
		}
	}

	public void AppendInputPart(byte[] buffer, int offset, int count)
	{
		Array.Copy(buffer, offset, window, end, count);
		end += count;
	}
	private int FindLongestMatch(int candidate, out int distance, int chainLength, int niceLength)
	{
		int bestLength = 0;
		int bestCandidate = 0;
		int limit = position - WindowSize;
		byte scanByte = window[position];
		while (candidate > limit)
		{
			// A candidate can only beat bestLength if its byte at that offset equals scanByte, the
			// byte just past the current best.
			if (window[candidate + bestLength] == scanByte)
			{
				int length = 0;
				for (; length < MaxMatchLength; length++)
				{
					if (window[position + length] != window[candidate + length])
					{
						break;
					}
				}
				if (length > bestLength)
				{
					bestLength = length;
					bestCandidate = candidate;
					if (length > 32)
					{
						break;
					}
					scanByte = window[position + length];
				}
			}
			if ((chainLength = chainLength - 1) == 0)
			{
				break;
			}
			candidate = prev[candidate & WindowMask];
		}
		// For position 9000 and a match at 8990, distance is 9.
		distance = position - bestCandidate - 1;
		if (bestLength == 3 && distance >= BufferLimit)
		{
			return 0;
		}
		return bestLength;
	}
	public void AppendInputWindow(byte[] buffer, int offset, int count)
	{
		Array.Copy(buffer, offset, window, end, count);
		end += count;
	}
	/// <summary>
	/// Space left before end reaches BufferLimit.
	/// </summary>
	public int FreeBlockSpace
	{
		get
		{
			return BufferLimit - end;
		}
	}
}
