using YamlDotNet.Core;

/// <summary>
/// One event of a YAML event stream (stream, document, mapping and sequence bounds, scalars, aliases, comments).
/// </summary>
public abstract class ParsingEvent
{
	protected ParsingEvent(Mark start, Mark end)
	{
		Start = start;
		End = end;
	}

	public Mark Start { get; private set; }

	public Mark End { get; private set; }

	/// <summary>
	/// How the event changes the nesting: +1 for a start, -1 for an end, 0 otherwise.
	/// </summary>
	public virtual int Depth
	{
		get { return 0; }
	}

	public int NestingIncrease
	{
		get { return Depth; }
	}

	// The kind of the event: each event class overrides one of the three names.
	internal virtual ParsingEventType NodeType
	{
		get { return AliasType; }
	}

	internal virtual ParsingEventType AliasType
	{
		get { return NodeKind; }
	}

	internal virtual ParsingEventType NodeKind
	{
		get { return NodeType; }
	}

	// Each event class overrides one of Accept and AcceptVisitor.
	public virtual void Accept(IParsingEventVisitor visitor)
	{
		AcceptVisitor(visitor);
	}

	public virtual void AcceptVisitor(IParsingEventVisitor visitor)
	{
		Accept(visitor);
	}
}

public enum ParsingEventType
{
	Alias,
	StreamStart,
	StreamEnd,
	DocumentStart,
	DocumentEnd,
	Scalar,
	SequenceStart,
	SequenceEnd,
	MappingStart,
	MappingEnd,
	Comment
}

public interface IParsingEventVisitor
{
	void Visit(LabelRecord e);
	void Visit(StreamStartEvent e);
	void Visit(StreamEndEvent e);
	void Visit(DocumentStartEvent e);
	void Visit(DocumentEndEvent e);
	void Visit(MemberRecord e);
	void Visit(ListBeginMarker e);
	void Visit(FlushRecord e);
	void Visit(DictionaryStart e);
	void Visit(DictionaryEnd e);
	void Visit(Scalar2 e);
}

/// <summary>
/// A source of parsing events: MoveNext steps to the next one, Current holds it.
/// </summary>
public interface IEventParser
{
	ParsingEvent Current { get; }

	bool MoveNext();
}

/// <summary>
/// Takes the events of a YAML document that is being written.
/// </summary>
public interface IEventSink
{
	void Emit(ParsingEvent e);
}
