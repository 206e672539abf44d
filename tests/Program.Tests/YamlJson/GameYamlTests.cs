using System.Collections.Generic;
using Selravex.Yaml;
using UnityEngine;
using Xunit;
using YamlDotNet.Core;

namespace Program.Tests.YamlJson
{
	public class GameYamlTests : EngineTest
	{
		[Fact]
		public void DocumentGivesSequenceAndScalarNodesAndAVector()
		{
			var logged = new List<string>();
			Application.logMessageReceived += (condition, stack, type) => logged.Add(condition);
			var document = new YamlDocumentSelravex("position: [1.5, -2]\nname: hero\n");
			var position = Assert.IsType<Sequence>(document["position"]);
			Assert.Equal(new Vector2(1.5f, -2f), YamlVectorReader.ParseVector2X0Y1Variant3(position));
			Assert.Equal(new[] { "<Selravex.Yaml.Sequence>" }, logged);
			var name = Assert.IsType<Scalar>(document["name"]);
			Assert.Equal("hero", name.text);
		}

		[Fact]
		public void AliasesShareTheAnchoredNode()
		{
			var document = new YamlDocumentSelravex("a: &p [1, 2]\nb: *p\n");
			Assert.Equal("2", ((Scalar)((Sequence)document["b"]).nodesInside[1]).text);
			var error = Assert.Throws<YamlException>(() => new YamlDocumentSelravex("a: [*q]\n"));
			Assert.Equal("Anchor 'q' not found.", error.Message);
		}
	}
}
