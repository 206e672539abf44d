using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Program.Tests.Config
{
	public class PlistTests : EngineTest
	{
		[Fact]
		public void TreeBuilderBlocksHoldTypedValues()
		{
			var tree = new TreeBuilder();
			BlockNode2 block = tree.AddBlock();
			block["i"] = new IntNode(3);
			block.SetChild1("b", new BoolNode(true));
			block.SetChild4("s", new StringNode("x"));
			tree.AddSubTree().AddText("deep");
			ConfigNode node = block;
			Assert.Equal(3, node["i"].ReadIntValue1());
			Assert.True(node.GetChild4("b").ReadBoolValue1());
			Assert.Equal("x", node.GetChild12("s").ReadTextValue1());
			Assert.Equal("deep", tree.Children[1].AsNode1().Children[0].ReadTextValue2());
			Assert.Throws<InvalidCastException>(() => node["s"].ReadIntValue1());
		}

		const string Plist = @"<?xml version=""1.0"" encoding=""utf-8""?>
<!DOCTYPE plist PUBLIC ""-//Apple//DTD PLIST 1.0//EN"" ""http://www.apple.com/DTDs/PropertyList-1.0.dtd"">
<plist version=""1.0"">
  <dict>
    <key>CFBundleName</key>
    <string>Game</string>
    <key>arr</key>
    <array>
      <string>x</string>
      <integer>5</integer>
      <false />
    </array>
    <key>b</key>
    <true />
    <key>n</key>
    <integer>3</integer>
  </dict>
</plist>";

		[Fact]
		public void PlistLoadsAndWritesBackEqual()
		{
			var document = new BlockXmlParser();
			document.Load(new StringReader(Plist));
			Assert.Equal("1.0", document.Title);
			Assert.Equal("Game", document.Root["CFBundleName"].ReadTextValue1());
			Assert.Equal(3, document.Root["n"].ReadIntValue1());
			Assert.True(document.Root["b"].ReadBoolValue1());
			Assert.Equal(3, document.Root["arr"].AsNode1().Children.Count);
			Assert.Equal(Plist.Replace("\r\n", "\n"), document.ToXmlString().Replace("\r\n", "\n"));

			document.Load(new StringReader("<plist version=\"1.0\"><dict><key>r</key><real>1.5</real><key>n</key><integer>3</integer></dict></plist>"));
			Assert.Equal(new[] { "n" }, document.Root.Entries.Select(e => e.Key));
		}

		[Fact]
		public void PlistDictWithoutValueForKeyIsRejected()
		{
			var document = new BlockXmlParser();
			Assert.Throws<Exception>(() => document.Load(new StringReader("<plist version=\"1.0\"><dict><key>k</key></dict></plist>")));
		}
	}
}
