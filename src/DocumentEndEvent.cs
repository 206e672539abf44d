/*
 * Represents the end of a YAML document as a parsing event, holding whether the end was implicit
 * plus the start and end marks that go to the base event.
 */
using System;
using System.Globalization;

public class DocumentEndEvent : ParsingEvent
{
	private readonly bool isImplicit;

	/// <summary>
	/// Without positions, both marks are Mark.Empty.
	/// </summary>
	public DocumentEndEvent(bool isImplicit) : this(isImplicit, YamlDotNet.Core.Mark.Empty, YamlDotNet.Core.Mark.Empty)
	{
	}

	public DocumentEndEvent(bool isImplicit, YamlDotNet.Core.Mark start, YamlDotNet.Core.Mark end) : base(start, end)
	{
		this.isImplicit = isImplicit;
	}

	public bool IsImplicit
	{
		get
		{
			return isImplicit;
		}
	}

	internal override ParsingEventType NodeType
	{
		get
		{
			return ParsingEventType.DocumentEnd;
		}
	}

	public override void Accept(IParsingEventVisitor visitor)
	{
		// The static type of this picks the DocumentEndEvent overload of Visit.
		visitor.Visit(this);
	}

	public override string ToString()
	{
		return String.Format(CultureInfo.InvariantCulture, "Document end [isImplicit = {0}]", new object[] { isImplicit });
	}

	/// <summary>
	/// Returns -1, the opposite of DocumentStartEvent's 1, so a matching start and end sum to zero.
	/// </summary>
	public override int Depth
	{
		get
		{
			return -1;
		}
	}
}
