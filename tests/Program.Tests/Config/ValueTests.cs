using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using Xunit;

namespace Program.Tests.Config
{
	public class ValueTests : EngineTest
	{
		public ValueTests()
		{
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		}

		[Fact]
		public void TypedConfigValuesParseTheirText()
		{
			Assert.Equal(5, ConfigValue<int>.FromText("2+3").Value);
			Assert.Equal(0.25f, ConfigValue<float>.FromText("1/4").Value);
			Assert.True(ConfigValue<bool>.FromText("true").Value);
			Assert.True(ConfigValue<bool>.FromText("1").Value);
			Assert.Equal("hello", ConfigValue<string>.FromText("hello").Value);
			// Config text and the value's parse are invariant on a comma-decimal machine too.
			CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
			try
			{
				Assert.Equal(0.25f, ConfigValue<float>.FromText("1/4").Value);
				Assert.Equal(0.5f, ConfigValue<float>.FromText("0.5").Value);
			}
			finally
			{
				CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			}
		}

		[Fact]
		public void NamedConfigValuesAreReadLiveButClcNamesOnce()
		{
			double level = 3;
			ExpressionHelpers.SetNamed("lvl", () => level);
			ExpressionHelpers.SetNamed("CLC_lvl", () => level);
			try
			{
				ConfigValue<int> live = ConfigValue<int>.FromText("?lvl*2");
				ConfigValue<int> once = ConfigValue<int>.FromText("?CLC_lvl");
				Assert.Equal(6, live.Value);
				level = 4;
				Assert.Equal(8, live.Value);
				Assert.Equal(3, once.Value);
				Assert.Throws<FormatException>(() => ConfigValue<int>.FromText("?missing").Value);
			}
			finally
			{
				ExpressionHelpers.SetNamed("lvl", null);
				ExpressionHelpers.SetNamed("CLC_lvl", null);
			}
		}

		static RuleGroup Group(string conditions)
		{
			var document = new XmlDocument();
			document.LoadXml("<Group Name=\"g\">" + conditions + "</Group>");
			return new RuleGroup(document.DocumentElement);
		}

		[Fact]
		public void RuleGroupAnswersAllValidAndAnyFailing()
		{
			RuleGroup passing = Group("<Condition Value=\"3,2,Greater\"/><Condition Value=\"abc,abc,Equal\"/>");
			Assert.Equal("g", passing.Name);
			Assert.True(passing.AllChildrenValid());
			Assert.False(passing.HasFailingChild());
			RuleGroup failing = Group("<Condition Value=\"3,2,Greater\"/><Condition Value=\"2,3,GreaterEqual\"/>");
			Assert.False(failing.AllChildrenValid());
			Assert.True(failing.HasFailingChild());
		}

		[Fact]
		public void MathHelpersRoundTruncateAndConvert()
		{
			Assert.Equal(1.23f, MathHelper.TruncateToPow10(1.2345f, 2));
			Assert.Equal(-1.24f, MathHelper.AdjustFloorBelowZero(-1.234f, 2), 5);
			Assert.Equal(1.24f, MathHelper.NegatedAdjust(1.231f, 2), 5);
			Assert.Equal(-1.24f, MathHelper.SignedRoundAtZero(-1.231f, 2), 5);
			Assert.Equal(0.75f, MathHelper.QuantizeFloat(0.78f, 4));
			Assert.Equal(3f, MathHelper.LogBase(8, 2), 5);
			Assert.Equal(0f, MathHelper.LogBase(8, 1));
			Assert.Equal(180f, MathHelper.ToDegrees(MathHelper.ToRadians(180f)), 3);
		}

		[Fact]
		public void SeededDrawsRepeatAndStayInBounds()
		{
			MathHelper.SetSeed(5);
			int[] first = Enumerable.Range(0, 10000).Select(i => MathHelper.RandomIntBetween(-5, 5)).ToArray();
			MathHelper.SetSeed(5);
			Assert.Equal(first, Enumerable.Range(0, 10000).Select(i => MathHelper.RandomIntBetween(-5, 5)).ToArray());
			Assert.Equal(Enumerable.Range(-5, 10), first.Distinct().OrderBy(v => v));
			float unit = MathHelper.RandomUnit();
			Assert.InRange(unit, 0f, 0.99999994f);
			Assert.InRange(MathHelper.RandomBetween(2f, 3f), 2f, 3f);
			Assert.True(MathHelper.RollUnderLimit(100.5f));
			Assert.False(MathHelper.RollUnderLimit(0f));

			var sequence = new SeededRandom(1);
			Assert.Equal(1103527590u, sequence.AdvanceState04());
			Assert.Equal(377401575u, sequence.AdvanceState15());
		}

		[Fact]
		public void RandomBagHandsOutEachValueOnceBeforeRefilling()
		{
			RandomBag.Reseed(1);
			RandomBag.Reseed(0);
			var seen = new HashSet<int>();
			for (int i = 0; i < 32767; i++)
				Assert.True(seen.Add(RandomBag.NextInRange(0, 32767)));
			Assert.InRange(RandomBag.NextInRange(10, 20), 10, 19);
		}

		[Fact]
		public void SocialEntriesParseAndLastDuplicateWins()
		{
			Dictionary<string, ConfigEntry> entries = ConfigEntry.ParseByCaretKey("u1|http://h/a.png|First Last^u2|p2|solo^u1|http://h/b.png|Ann Bee");
			Assert.Equal(2, entries.Count);
			ConfigEntry u1 = entries["u1"];
			Assert.Equal(new[] { "u1", "http://h/b.png", "Ann", "Bee" }, new[] { u1.Name, u1.Path, u1.Category, u1.Tag });
			Assert.Equal("solo", entries["u2"].Category);
			Assert.Equal("", entries["u2"].Tag);
		}

		[Fact]
		public void FormFieldBytesUseItsCharsetAndAreKept()
		{
			var field = new EncodedMessage { Text = "héllo" };
			Assert.Equal(6, field.EncodedPayload.Length);
			field.Text = "changed";
			Assert.Equal(6, field.EncodedPayload.Length);
			var latin = new EncodedMessage { Text = "héllo", Charset = Encoding.Latin1 };
			Assert.Equal(new byte[] { 0x68, 0xE9, 0x6C, 0x6C, 0x6F }, latin.EncodedPayload);
			var binary = new EncodedMessage { Text = "ignored", Payload = new byte[] { 1, 2 } };
			Assert.Equal(new byte[] { 1, 2 }, binary.EncodedPayload);
		}
	}
}
