using UnityEngine;
using Xunit;

namespace Program.Tests.Assets
{
	public class BundleTests : EngineTest
	{
		// The shipped manifest puts ui/no_image (8x8 in Resources) in the bundle "ui" (16x16): once initialised, the
		// bundle's copy comes first, also after the bundles are unloaded and loaded again.
		[Fact]
		public void BundleCopyComesFirstAndReloadsAfterUnload()
		{
			Assert.Equal(8, AssetLoader.LoadTexture("ui", "no_image").width);
			BundleConfig config = AssetLoader.LoadJson<BundleConfig>("BundleConfig");
			try
			{
				BundleCacheManager.InitializeUnloadAndLoad(config);
				Assert.Equal(16, AssetLoader.LoadTexture("ui", "no_image").width);
				BundleCacheManager.InitializeUnloadAndLoad(config);
				Assert.Equal(16, AssetLoader.LoadTexture("ui", "no_image").width);
				BundleCacheManager.InitializeForcedReload(config);
				Assert.Equal(16, AssetLoader.LoadTexture("ui", "no_image").width);
			}
			finally
			{
				BundleCacheManager.InitializeUnloadAndLoad(new BundleConfig());
			}
			Assert.Equal(8, AssetLoader.LoadTexture("ui", "no_image").width);
		}
	}
}
