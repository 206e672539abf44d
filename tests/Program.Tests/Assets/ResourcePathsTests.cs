using UnityEngine;
using Xunit;

namespace Program.Tests.Assets
{
	public class ResourcePathsTests : EngineTest
	{
		readonly string dataPath = Application.dataPath;

		public override void Dispose()
		{
			Application.dataPath = dataPath;
			AppConfig.GetCurrent().Endpoint = AppConfig.ServiceEndpoint.PATH_SMALL;
			base.Dispose();
		}

		// Keys from the shipped YAML document, placeholders filled in (an absolute path keeps its leading /); the
		// resolution follows the current endpoint; an unknown key is "" with an error logged.
		[Fact]
		public void ResolvesKeysWithExternalPathAndResolution()
		{
			Application.dataPath = DataDir;
			string resources = DataDir + "/gamedata/Resources";
			Assert.Equal(resources + "/textures/768", ResourcePaths.GetResolvedPath("Textures"));
			AppConfig.GetCurrent().Endpoint = AppConfig.ServiceEndpoint.PATH_BIG;
			Assert.Equal(resources + "/textures/1536/a.png", IResourceLocator.MapResourceKeyWithSuffix("Textures", "/a.png"));

			string logged = null;
			Application.logMessageReceived += (text, stack, type) => logged = text;
			Assert.Equal("", ResourcePaths.GetResolvedPath("nope"));
			Assert.Equal("path not found: nope", logged);
		}
	}
}
