using System;
using System.Collections.Generic;
using System.Linq;
using YamlDotNet.Core;

public sealed class MergeKeyParser : IEventParser
{
	private readonly IEventParser innerParser;
	public ParsingEvent Current { get; private set; }
	/// <summary>
	/// Every event from the inner parser is held here after the first MoveNext, with merge keys
	/// already expanded; later calls only step through this list.
	/// </summary>
	private readonly List<ParsingEvent> events = new List<ParsingEvent>();
	/// <summary>
	/// A value of -1 means the buffer has not been filled and expanded yet.
	/// </summary>
	private int currentIndex = -1;
	public MergeKeyParser(IEventParser innerParser)
	{
		this.innerParser = innerParser;
	}
	public bool MoveNext()
	{
		if (this.currentIndex < 0)
		{
			// The inner parser is read to its end before any event is returned, so merge aliases
			// can refer to anchored mappings anywhere in the stream.
			while (this.innerParser.MoveNext())
			{
				this.events.Add(this.innerParser.Current);
			}
			// The scan starts at the second-to-last event because a "<<" key needs a following
			// event. After a splice, i jumps past the inserted events, so the decrement lands on
			// the last copied event, and copied events are scanned again.
			for (int i = this.events.Count - 2; i >= 0; i--)
			{
				MemberRecord mergeKey = this.events[i] as MemberRecord;
				if (mergeKey != null && mergeKey.Value == "<<")
				{
					LabelRecord anchorAlias = this.events[i + 1] as LabelRecord;
					if (anchorAlias != null)
					{
						IEnumerable<ParsingEvent> mappingEvents = this.GetMappingEvents(anchorAlias.Anchor);
						// If no mapping has the anchor, GetMappingEvents returns an empty list and
						// the key and alias are simply dropped.
						this.events.RemoveRange(i, 2);
						this.events.InsertRange(i, mappingEvents);
						i += mappingEvents.Count();
					}
					else
					{
						ListBeginMarker sequenceStart = this.events[i + 1] as ListBeginMarker;
						if (sequenceStart != null)
						{
							List<IEnumerable<ParsingEvent>> mergedEvents = new List<IEnumerable<ParsingEvent>>();
							bool merged = false;
							// Aliases are collected up to the first FlushRecord, and other events
							// in between are ignored. If no FlushRecord follows, merged stays
							// false and the error below is thrown.
							for (int j = i + 2; j < this.events.Count; j++)
							{
								anchorAlias = (this.events[j] as LabelRecord);
								if (anchorAlias != null)
								{
									mergedEvents.Add(this.GetMappingEvents(anchorAlias.Anchor));
								}
								else if (this.events[j] is FlushRecord)
								{
									// This removes everything from the merge key through the
									// FlushRecord. For example, with "<<, ListBeginMarker, alias,
									// alias, FlushRecord" starting at i, j - i + 1 = 5 events go.
									this.events.RemoveRange(i, j - i + 1);
									List<ParsingEvent> inserted = mergedEvents.SelectMany((IEnumerable<ParsingEvent> e) => e).ToList();
									this.events.InsertRange(i, inserted);
									i += inserted.Count;
									merged = true;
									break;
								}
							}
							if (merged)
							{
								continue;
							}
						}
						throw new SemanticErrorException(mergeKey.Start, mergeKey.End, "Unrecognized merge key pattern");
					}
				}
			}
		}
		int nextIndex = this.currentIndex + 1;
		if (nextIndex < this.events.Count)
		{
			this.Current = this.events[nextIndex];
			this.currentIndex = nextIndex;
			return true;
		}
		// Current keeps the last event once the buffer is exhausted.
		return false;
	}
	private IEnumerable<ParsingEvent> GetMappingEvents(string anchorName)
	{
		EventCopier copier = new EventCopier();
		int depth = 0;
		// This finds the first DictionaryStart with a matching anchor and skips past it. Events
		// are then taken until the running sum of Depth goes negative: Depth values 0, +1, -1, -1
		// give sums 0, 1, 0, -1, so three events are taken. ToList fixes the result before the
		// caller modifies events.
		return this.events.SkipWhile(delegate(ParsingEvent e)
		{
			DictionaryStart mappingStart = e as DictionaryStart;
			return mappingStart == null || mappingStart.Anchor != anchorName;
		}).Skip(1).TakeWhile((ParsingEvent e) => (depth += e.Depth) >= 0)
			.Select((ParsingEvent e) => copier.CopyEntry(e))
			.ToList<ParsingEvent>();
	}
	private sealed class EventCopier : IParsingEventVisitor
	{
		private ParsingEvent copy;
		public ParsingEvent CopyEntry(ParsingEvent e)
		{
			e.Accept(this);
			return this.copy;
		}
		void IParsingEventVisitor.Visit(MemberRecord e)
		{
			// Copies pass null as the anchor, so a later search by name still finds only the
			// original DictionaryStart.
			this.copy = new MemberRecord(null, e.Tag, e.Value, e.Style, e.IsPlainImplicit, e.IsQuotedImplicit, e.Start, e.End);
		}
		void IParsingEventVisitor.Visit(FlushRecord e)
		{
			this.copy = new FlushRecord(e.Start, e.End);
		}
		void IParsingEventVisitor.Visit(StreamEndEvent e)
		{
			// A stream or document event, or a Scalar2, inside an anchored mapping's range aborts
			// the merge with this exception.
			throw new NotSupportedException();
		}
		void IParsingEventVisitor.Visit(Scalar2 e)
		{
			throw new NotSupportedException();
		}
		void IParsingEventVisitor.Visit(DictionaryStart e)
		{
			this.copy = new DictionaryStart(null, e.Tag, e.IsImplicit, e.Style, e.Start, e.End);
		}
		void IParsingEventVisitor.Visit(ListBeginMarker e)
		{
			this.copy = new ListBeginMarker(null, e.Tag, e.IsImplicit, e.Style, e.Start, e.End);
		}
		void IParsingEventVisitor.Visit(StreamStartEvent e)
		{
			throw new NotSupportedException();
		}
		void IParsingEventVisitor.Visit(DocumentEndEvent e)
		{
			throw new NotSupportedException();
		}
		void IParsingEventVisitor.Visit(DocumentStartEvent e)
		{
			throw new NotSupportedException();
		}
		void IParsingEventVisitor.Visit(DictionaryEnd e)
		{
			this.copy = new DictionaryEnd(e.Start, e.End);
		}
		void IParsingEventVisitor.Visit(LabelRecord e)
		{
			this.copy = new LabelRecord(e.Anchor, e.Start, e.End);
		}
	}
}
