using YamlDotNet.Core;

/// <summary>
/// The end of a sequence.
/// </summary>
public class FlushRecord : ParsingEvent
{
	public FlushRecord(Mark start, Mark end) : base(start, end)
	{
	}

	public FlushRecord() : this(Mark.Empty, Mark.Empty)
	{
	}

	public override int Depth
	{
		get { return -1; }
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
public class DictionaryEnd : ParsingEvent
{
	public DictionaryEnd(Mark start, Mark end) : base(start, end)
	{
	}

	public DictionaryEnd() : this(Mark.Empty, Mark.Empty)
	{
	}

	public override int Depth
	{
		get { return -1; }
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

/// <summary>
/// The end of the event stream.
/// </summary>
public class StreamEndEvent : ParsingEvent
{
	public StreamEndEvent(Mark start, Mark end) : base(start, end)
	{
	}

	public override int Depth
	{
		get { return -1; }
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
