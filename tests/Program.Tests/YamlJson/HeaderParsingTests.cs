using System.Linq;
using Xunit;

namespace Program.Tests.YamlJson
{
	public class HeaderParsingTests
	{
		[Fact]
		public void EntryListParserSplitsAChallengeIntoPairs()
		{
			var parser = new EntryListParser("Digest realm=\"test@host\", qop=\"auth,auth-int\", nonce=dcd98b");
			Assert.Equal(new[] { "digest", "realm=test@host", "qop=auth,auth-int", "nonce=dcd98b" }, parser.Pairs.Select(pair => pair.ToString()));
			NameValuePair qop;
			Assert.True(parser.TryFindPairByName("qop", out qop));
			Assert.Equal("auth,auth-int", qop.Value);
		}
	}
}
