using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using YamlDotNet.Core;

namespace Program.Tests.YamlJson
{
	public class YamlEventTests
	{
		static IEventParser Parse(string yaml)
		{
			return new YamlParser(new StringReader(yaml));
		}

		/// <summary>The node events as text: scalars by value, mappings { }, sequences [ ], aliases *name.</summary>
		static string Describe(IEventParser parser)
		{
			var words = new List<string>();
			while (parser.MoveNext())
			{
				ParsingEvent e = parser.Current;
				if (e is MemberRecord) words.Add(((MemberRecord)e).Value + (((Node2)e).Anchor != null ? "&" + ((Node2)e).Anchor : ""));
				else if (e is DictionaryStart) words.Add("{" + ((Node2)e).Anchor);
				else if (e is DictionaryEnd) words.Add("}");
				else if (e is ListBeginMarker) words.Add("[" + ((Node2)e).Anchor);
				else if (e is FlushRecord) words.Add("]");
				else if (e is LabelRecord) words.Add("*" + ((LabelRecord)e).Anchor);
			}
			return string.Join(" ", words);
		}

		static ValueDeserializer Deserializer()
		{
			var creator = new ObjectCreator();
			return new ValueDeserializer(
				new IArrayHandler[] { new ValueParser(), new ArrayResolverHandler(), new DictionaryPopulator(creator), new DictionaryReader(creator), new ListDecoder(creator) },
				new ITypeResolver[] { new CollectionTypeResolver() });
		}

		[Fact]
		public void MergeKeysBringTheAnchoredMappingIn()
		{
			string merged = Describe(new MergeKeyParser(Parse("base: &b {x: 1, y: 2}\nd: {<<: *b, z: 3}\n")));
			Assert.Equal("{ base {b x 1 y 2 } d { x 1 y 2 z 3 } }", merged);
			merged = Describe(new MergeKeyParser(Parse("a: &a {x: 1}\nb: &b {y: 2}\nc: {<<: [*a, *b], z: 3}\n")));
			Assert.EndsWith("c { x 1 y 2 z 3 } }", merged);
			merged = Describe(new MergeKeyParser(Parse("a: &a {x: 1}\nb: &b {<<: *a, y: 2}\nc: {<<: *b}\n")));
			Assert.EndsWith("c { x 1 y 2 } }", merged);
			var error = Assert.Throws<SemanticErrorException>(() => Describe(new MergeKeyParser(Parse("d: {<<: {x: 1}}\n"))));
			Assert.Equal("Unrecognized merge key pattern", error.Message);
		}

		[Fact]
		public void DeserializersTurnEventsIntoObjects()
		{
			var value = Assert.IsType<Dictionary<object, object>>(Deserializer().Deserialize(Parse("{a: 1, b: [x, y]}"), typeof(object)));
			Assert.Equal("1", value["a"]);
			Assert.Equal(new List<object> { "x", "y" }, value["b"]);
			var error = Assert.Throws<YamlException>(() => Deserializer().Deserialize(Parse("a: &x 1\nb: *bad!\n"), typeof(object)));
			Assert.Equal("Anchor value must contain alphanumerical characters only.", error.Message);
		}

		[Fact]
		public void DeserializersFollowTheTargetType()
		{
			var typed = (Dictionary<string, int[]>)Deserializer().Deserialize(Parse("a: [1, 2]\nb: []\n"), typeof(Dictionary<string, int[]>));
			Assert.Equal(new[] { 1, 2 }, typed["a"]);
			Assert.Empty(typed["b"]);
			var table = Assert.IsType<Hashtable>(Deserializer().Deserialize(Parse("k: [v]"), typeof(Hashtable)));
			Assert.Equal(new List<object> { "v" }, table["k"]);
			Assert.Equal(new[] { DayOfWeek.Monday }, Deserializer().Deserialize(Parse("[Monday]"), typeof(DayOfWeek[])));
			Assert.Equal(TimeSpan.FromMinutes(90), Deserializer().Deserialize(Parse("'01:30:00'"), typeof(TimeSpan)));
		}

		[Fact]
		public void AliasesGiveTheAnchoredValue()
		{
			var list = (List<object>)Deserializer().Deserialize(Parse("[&a x, *a, &r [*r]]"), typeof(object));
			Assert.Equal("x", list[1]);
			var inner = (List<object>)list[2];
			Assert.Same(inner, inner[0]);
			var error = Assert.Throws<YamlException>(() => Deserializer().Deserialize(Parse("[*nowhere]"), typeof(object)));
			Assert.Equal("Anchor 'nowhere' not found.", error.Message);
		}

		[Fact]
		public void ReaderExpectsTheEventType()
		{
			var reader = new ValueReader(Parse("[a]"));
			Assert.NotNull(reader.TryGetEvent<StreamStartEvent>());
			Assert.Null(reader.TryGetEvent<MemberRecord>());
			var error = Assert.Throws<YamlException>(() => reader.Consume<DictionaryStart>());
			Assert.StartsWith("Expected 'DictionaryStart', got 'DocumentStartEvent'", error.Message);
			reader.SkipUntilDepthZeroFromZero();
			reader.SkipUntilDepthZeroFromZero();
			Assert.Throws<EndOfStreamException>(() => reader.IsNext<FlushRecord>());
		}

		[Fact]
		public void LookAheadBufferPeeksAndSkipsAndCursorTracksThePosition()
		{
			var buffer = new LookAheadBuffer(new StringReader("ab\ncd"), 4);
			Assert.Equal('a', buffer.PeekCharWindow(0));
			Assert.Equal('\n', buffer.PeekCharWindow(2));
			buffer.DiscardCharsFast(3);
			Assert.Equal('c', buffer.PeekCharWindow(0));
			Assert.Equal('\0', buffer.PeekCharWindow(2));
			Assert.False(buffer.EndOfInput);
			buffer.DiscardCharsFast(2);
			Assert.True(buffer.EndOfInput);
			buffer = new LookAheadBuffer(new StringReader("a"), 2);
			Assert.Equal('\0', buffer.PeekCharAt(1));
			buffer.DiscardChars(1);
			Assert.True(buffer.EndOfInput);
			buffer = new LookAheadBuffer(new StringReader("abc"), 4);
			buffer.ReadAheadWithoutCount(1);
			Assert.Equal('a', buffer.PeekCharAt(0));
			Assert.Equal('b', buffer.PeekCharAt(1));
			buffer = new LookAheadBuffer(new StringReader("a"), 2);
			Assert.Equal('\u0001', buffer.PeekSentinelAt(1));
			buffer.DiscardChars(1);
			Assert.True(buffer.EndOfInput);

			var cursor = new Cursor();
			cursor.AdvanceColumn();
			cursor.AdvanceColumn();
			cursor.AdvanceIndex(1);
			cursor.NewLineIfColumn();
			cursor.AdvanceColumn();
			Assert.Equal("Line: 2, Col: 2, Idx: 4", cursor.GetNextColumnMark().ToString());
		}
	}
}
