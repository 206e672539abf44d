using Xunit;

namespace Program.Tests.AntiCheat
{
	public class AppVersionTest
	{
		[Fact]
		public void AppVersionParsesComparesAndFormats_ServiceEndpointBaseUrlEndsWithSlash()
		{
			var v = new AppVersion("1.2.3");
			Assert.Equal("1.2.3", v.ToString());
			Assert.Equal("1.2.3.0", AppVersion.ToDottedString(v));
			Assert.Equal("0.0.0.0", AppVersion.ToDottedString(new AppVersion("1.x")));
			Assert.Equal("0.0.0.0", AppVersion.ToDottedString(new AppVersion("1.2.3.4.5")));
			Assert.True(v.Equals(new AppVersion(1, 2, 3, 0)) && AppVersion.AreEqualToString(v, "1.2.3"));
			Assert.True(v.IsEqualToFirstThree(new AppVersion(1, 2, 3)) && !v.Equals(new AppVersion(1, 2, 3)));
			Assert.True(AppVersion.IsLessThanString(v, "1.10") && AppVersion.IsGreaterStrict(new AppVersion("2"), v));
			Assert.True(AppVersion.IsAtLeastString(v, "1.2.3") && !AppVersion.IsAtLeastString(v, "1.2.4"));
			Assert.Contains(new AppVersion(1, 2, 3, 0), new System.Collections.Generic.HashSet<AppVersion> { v });
			Assert.True(AppVersion.Clone(new AppVersion(2, 5, 7, 1)).Equals(new AppVersion(2, 5, 7, 1)));

			Assert.Equal("http://127.0.0.1/api/", new ServiceEndpoint("http://127.0.0.1/api", 30, 3).BaseUrl);
			Assert.Equal("http://127.0.0.1/api/", new ServiceEndpoint("http://127.0.0.1/api/", 30, 3).BaseUrl);
		}
	}
}
