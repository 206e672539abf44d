using YamlDotNet.Core;

/// <summary>
/// An event that closes the level a start event opened.
/// </summary>
public abstract class EndEvent : ParsingEvent
{
	protected EndEvent(Mark start, Mark end) : base(start, end)
	{
	}

	public override int Depth
	{
		get { return -1; }
	}
}

/// <summary>
/// The end of a sequence.
/// </summary>
public class FlushRecord : EndEvent
{
	public FlushRecord(Mark start, Mark end) : base(start, end)
	{
	}

	public FlushRecord() : this(Mark.Empty, Mark.Empty)
	{
	}

	internal override ParsingEventType NodeType
	{
		get { return ParsingEventType.SequenceEnd; }
	}

	public override void Accept(IParsingEventVisitor visitor)
	{
		visitor.Visit(this);
	}
}

/// <summary>
/// The end of a mapping.
/// </summary>
public class DictionaryEnd : EndEvent
{
	public DictionaryEnd(Mark start, Mark end) : base(start, end)
	{
	}

	public DictionaryEnd() : this(Mark.Empty, Mark.Empty)
	{
	}

	internal override ParsingEventType NodeType
	{
		get { return ParsingEventType.MappingEnd; }
	}

	public override void Accept(IParsingEventVisitor visitor)
	{
		visitor.Visit(this);
	}
}

/// <summary>
/// The end of the event stream.
/// </summary>
public class StreamEndEvent : EndEvent
{
	public StreamEndEvent(Mark start, Mark end) : base(start, end)
	{
	}

	internal override ParsingEventType NodeType
	{
		get { return ParsingEventType.StreamEnd; }
	}

	public override void Accept(IParsingEventVisitor visitor)
	{
		visitor.Visit(this);
	}
}

/// <summary>
/// The start of the event stream.
/// </summary>
public class StreamStartEvent : ParsingEvent
{
	public StreamStartEvent(Mark start, Mark end) : base(start, end)
	{
	}

	public override int Depth
	{
		get { return 1; }
	}

	internal override ParsingEventType NodeType
	{
		get { return ParsingEventType.StreamStart; }
	}

	public override void Accept(IParsingEventVisitor visitor)
	{
		visitor.Visit(this);
	}
}
