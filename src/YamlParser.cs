extern alias YamlPkg;
using System.IO;
using YamlDotNet.Core;
using Pkg = YamlPkg::YamlDotNet.Core;
using PkgEvents = YamlPkg::YamlDotNet.Core.Events;

/// <summary>
/// Reads YAML text as this tree's parsing events, with the YamlDotNet package's parser doing the parsing.
/// </summary>
public sealed class YamlParser : IEventParser
{
	private readonly Pkg.Parser parser;

	public YamlParser(TextReader input)
	{
		parser = new Pkg.Parser(input);
	}

	public ParsingEvent Current { get; private set; }

	public bool MoveNext()
	{
		if (!parser.MoveNext())
		{
			Current = null;
			return false;
		}
		Current = Convert(parser.Current);
		return true;
	}

	private static ParsingEvent Convert(PkgEvents.ParsingEvent e)
	{
		Mark start = new Mark((int)e.Start.Index, (int)e.Start.Line, (int)e.Start.Column);
		Mark end = new Mark((int)e.End.Index, (int)e.End.Line, (int)e.End.Column);
		PkgEvents.NodeEvent node = e as PkgEvents.NodeEvent;
		string anchor = node == null || node.Anchor.IsEmpty ? null : node.Anchor.Value;
		string tag = node == null || node.Tag.IsEmpty ? null : node.Tag.Value;
		switch (e)
		{
			case PkgEvents.Scalar scalar:
				return new MemberRecord(anchor, tag, scalar.Value, (ScalarStyle)scalar.Style, scalar.IsPlainImplicit, scalar.IsQuotedImplicit, start, end);
			case PkgEvents.SequenceStart sequence:
				return new ListBeginMarker(anchor, tag, sequence.IsImplicit, (ItemData)sequence.Style, start, end);
			case PkgEvents.MappingStart mapping:
				return new DictionaryStart(anchor, tag, mapping.IsImplicit, (MappingStyle)mapping.Style, start, end);
			case PkgEvents.SequenceEnd _:
				return new FlushRecord(start, end);
			case PkgEvents.MappingEnd _:
				return new DictionaryEnd(start, end);
			case PkgEvents.AnchorAlias alias:
				return new LabelRecord(alias.Value.Value, start, end);
			case PkgEvents.DocumentStart document:
				return new DocumentStartEvent(null, null, document.IsImplicit, start, end);
			case PkgEvents.DocumentEnd document:
				return new DocumentEndEvent(document.IsImplicit, start, end);
			case PkgEvents.StreamStart _:
				return new StreamStartEvent(start, end);
			case PkgEvents.StreamEnd _:
				return new StreamEndEvent(start, end);
			default:
				PkgEvents.Comment comment = (PkgEvents.Comment)e;
				return new Scalar2(comment.Value, comment.IsInline, start, end);
		}
	}
}
