using System.Text.RegularExpressions;
using YamlDotNet.Core;

/// <summary>
/// An event that starts a node (scalar, sequence or mapping), with its anchor and tag.
/// </summary>
public abstract class Node2 : ParsingEvent
{
	public static readonly Regex AnchorPattern = new Regex(@"^[0-9a-zA-Z_\-]+$");

	protected Node2(string anchor, string tag, Mark start, Mark end) : base(start, end)
	{
		Anchor = anchor;
		Tag = tag;
	}

	public string Anchor { get; private set; }

	public string Tag { get; private set; }
}

/// <summary>
/// A scalar.
/// </summary>
public class MemberRecord : Node2
{
	public MemberRecord(string anchor, string tag, string value, ScalarStyle style, bool isPlainImplicit, bool isQuotedImplicit, Mark start, Mark end) : base(anchor, tag, start, end)
	{
		Value = value;
		Style = style;
		IsPlainImplicit = isPlainImplicit;
		IsQuotedImplicit = isQuotedImplicit;
	}

	public MemberRecord(string anchor, string tag, string value, ScalarStyle style, bool isPlainImplicit, bool isQuotedImplicit) : this(anchor, tag, value, style, isPlainImplicit, isQuotedImplicit, Mark.Empty, Mark.Empty)
	{
	}

	public string Value { get; private set; }

	public ScalarStyle Style { get; private set; }

	public bool IsPlainImplicit { get; private set; }

	public bool IsQuotedImplicit { get; private set; }

	internal override ParsingEventType NodeType
	{
		get { return ParsingEventType.Scalar; }
	}

	public override void Accept(IParsingEventVisitor visitor)
	{
		visitor.Visit(this);
	}
}

/// <summary>
/// The start of a mapping or a sequence, with the style it is written in.
/// </summary>
public abstract class CollectionStart<TStyle> : Node2
{
	protected CollectionStart(string anchor, string tag, bool isImplicit, TStyle style, Mark start, Mark end) : base(anchor, tag, start, end)
	{
		IsImplicit = isImplicit;
		Style = style;
	}

	public bool IsImplicit { get; private set; }

	public TStyle Style { get; private set; }

	public override int Depth
	{
		get { return 1; }
	}
}

/// <summary>
/// The start of a mapping.
/// </summary>
public class DictionaryStart : CollectionStart<MappingStyle>
{
	public DictionaryStart(string anchor, string tag, bool isImplicit, MappingStyle style, Mark start, Mark end) : base(anchor, tag, isImplicit, style, start, end)
	{
	}

	public DictionaryStart(string anchor, string tag, bool isImplicit, MappingStyle style) : this(anchor, tag, isImplicit, style, Mark.Empty, Mark.Empty)
	{
	}

	internal override ParsingEventType NodeType
	{
		get { return ParsingEventType.MappingStart; }
	}

	public override void Accept(IParsingEventVisitor visitor)
	{
		visitor.Visit(this);
	}
}

/// <summary>
/// The start of a sequence.
/// </summary>
public class ListBeginMarker : CollectionStart<ItemData>
{
	public ListBeginMarker(string anchor, string tag, bool isImplicit, ItemData style, Mark start, Mark end) : base(anchor, tag, isImplicit, style, start, end)
	{
	}

	public ListBeginMarker(string anchor, string tag, bool isImplicit, ItemData style) : this(anchor, tag, isImplicit, style, Mark.Empty, Mark.Empty)
	{
	}

	internal override ParsingEventType NodeType
	{
		get { return ParsingEventType.SequenceStart; }
	}

	public override void Accept(IParsingEventVisitor visitor)
	{
		visitor.Visit(this);
	}
}

public enum ScalarStyle
{
	Any,
	Plain,
	SingleQuoted,
	DoubleQuoted,
	Literal,
	Folded
}

/// <summary>The style of a mapping.</summary>
public enum MappingStyle
{
	Any,
	Block,
	Flow
}

/// <summary>The style of a sequence.</summary>
public enum ItemData
{
	Any,
	Block,
	Flow
}
