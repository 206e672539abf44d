using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Program.Tests.YamlJson
{
	public class YamlWriteTests
	{
		public class Hero
		{
			public string Name { get; set; }
			public List<int> Position { get; set; }
			public bool Alive { get; set; }
			public int Id { get { return 7; } }
		}

		public class Point
		{
			public Point(int x) { X = x; }
			public int X { get; set; }
		}

		sealed class Sink : IEventSink
		{
			public readonly List<string> Words = new List<string>();

			public void Emit(ParsingEvent e)
			{
				if (e is MemberRecord) Words.Add(((MemberRecord)e).Value);
				else if (e is DictionaryStart) Words.Add("{");
				else if (e is DictionaryEnd) Words.Add("}");
				else if (e is ListBeginMarker) Words.Add("[");
				else if (e is FlushRecord) Words.Add("]");
			}
		}

		sealed class PointConverter : Converter
		{
			public bool CanConvert(Type type) { return type == typeof(Point); }
			public object ConvertValue(IEventParser parser, Type type) { return null; }
		}

		static string Write(object graph, params Converter[] converters)
		{
			var sink = new Sink();
			var walk = new ValidatingMessageHandler(new ConnectionSettings(converters), new RegistrationFilter(new ReadablePropertyProvider()), new ChannelOptions(), 20);
			walk.Traverse(new EventPayload(graph, typeof(object)), new EventForwarder(new EventTranslator(sink)));
			return string.Join(" ", sink.Words);
		}

		[Fact]
		public void ForwarderAndTranslatorEmitMappingSequenceAndScalarEvents()
		{
			var hero = new Hero { Name = "hero", Position = new List<int> { 1, -2 }, Alive = true };
			Assert.Equal("[ { Name hero Position [ 1 -2 ] Alive true } { a  } ]", Write(new object[] { hero, new Dictionary<string, object> { { "a", null } } }));
		}

		[Fact]
		public void RegistrationFilterKeepsWritableProperties()
		{
			Assert.Equal(new[] { "Name", "Position", "Alive", "Id" }, new ReadablePropertyProvider().GetRegistrations(typeof(Hero), null).Select(key => key.Name));
			Assert.Equal(new[] { "Name", "Position", "Alive" }, new RegistrationFilter(new ReadablePropertyProvider()).GetRegistrations(typeof(Hero), null).Select(key => key.Name));
		}

		[Fact]
		public void ValidatingHandlerRejectsATypeWithNoDefaultConstructorOrConverter()
		{
			var error = Assert.Throws<InvalidOperationException>(() => Write(new Point(3)));
			Assert.Contains("cannot be deserialized because it does not have a default constructor or a type converter", error.Message);
			Assert.Equal("{ X 3 }", Write(new Point(3), new PointConverter()));
		}
	}
}
