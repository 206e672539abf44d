/*
 * Represents the start of a YAML document as a parsing event, holding an optional version
 * directive, tag directives and an implicit flag. Every constructor chains into the five-argument
 * one. Those without marks pass Mark.Empty for both, and those without directives pass null for
 * version and tags and set the document as implicit.
 */
using System;
using System.Globalization;
using YamlDotNet.Core.Tokens;

public class DocumentStartEvent : ParsingEvent
{
	private readonly YamlDotNet.Core.Tokens.VersionDirective version;

	private readonly TagDirectiveCollection tags;

	private readonly bool isImplicit;

	public DocumentStartEvent(YamlDotNet.Core.Tokens.VersionDirective version, TagDirectiveCollection tags, bool isImplicit, YamlDotNet.Core.Mark start, YamlDotNet.Core.Mark end) : base(start, end)
	{
		this.version = version;
		this.tags = tags;
		this.isImplicit = isImplicit;
	}

	public DocumentStartEvent(YamlDotNet.Core.Tokens.VersionDirective version, TagDirectiveCollection tags, bool isImplicit) : this(version, tags, isImplicit, YamlDotNet.Core.Mark.Empty, YamlDotNet.Core.Mark.Empty)
	{
	}

	public DocumentStartEvent(YamlDotNet.Core.Mark start, YamlDotNet.Core.Mark end) : this(null, null, true, start, end)
	{
	}

	public DocumentStartEvent() : this(null, null, true, YamlDotNet.Core.Mark.Empty, YamlDotNet.Core.Mark.Empty)
	{
	}

	/// <summary>
	/// Null when built by a constructor that takes no directives.
	/// </summary>
	public YamlDotNet.Core.Tokens.VersionDirective Version
	{
		get
		{
			return version;
		}
	}

	public TagDirectiveCollection TagDirectives
	{
		get
		{
			return tags;
		}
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
			return ParsingEventType.DocumentStart;
		}
	}

	public override void Accept(IParsingEventVisitor visitor)
	{
		// The static type of this picks the DocumentStartEvent overload of Visit.
		visitor.Visit(this);
	}

	public override string ToString()
	{
		// Only the implicit flag is shown; version and tags are left out of the text.
		return String.Format(CultureInfo.InvariantCulture, "Document start [isImplicit = {0}]", new object[] { isImplicit });
	}

	public override int Depth
	{
		get
		{
			// Returns 1, the counterpart of DocumentEndEvent's -1.
			return 1;
		}
	}
}
