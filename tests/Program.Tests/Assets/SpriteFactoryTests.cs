using UnityEngine;
using Xunit;

namespace Program.Tests.Assets
{
	public class SpriteFactoryTests : EngineTest
	{
		// The folder ui is an atlas of one sprite; an unknown name gives the "no image" sprite. A texture released as
		// often as it was referenced is queued, then destroyed by the per-frame disposal.
		[Fact]
		public void AtlasLookupFullSpriteAndTextureDisposal()
		{
			Assert.Equal("no_image", SpriteFactory.GetSpriteFromAtlasByName("ui", "no_image").name);
			Assert.Same(AssetLoader.NoImageSprite, SpriteFactory.GetSpriteFromAtlasByName("ui", "nope"));
			BundleCacheManager.InitializeUnloadAndLoad(AssetLoader.LoadJson<BundleConfig>("BundleConfig"));
			try
			{
				Assert.NotSame(AssetLoader.NoImageSprite, SpriteFactory.GetSpriteFromAtlasByPathAndName("ui/no_image", "ui", "no_image"));
			}
			finally
			{
				BundleCacheManager.InitializeUnloadAndLoad(new BundleConfig());
			}

			var texture = new Texture2D(4, 3) { name = "t" };
			Sprite full = SpriteFactory.CreateFullSprite(texture);
			Assert.Same(texture, full.texture);
			Assert.Equal((4f, 3f), (full.rect.width, full.rect.height));

			SpriteFactory.AddTextureReference(texture);
			SpriteFactory.AddTextureReference(texture);
			SpriteFactory.ReleaseTextureLogged(texture);
			Assert.Equal(1, SpriteFactory.GetRefCountOrZeroChecked(texture));
			SpriteFactory.ReleaseTextureLogged(texture);
			Assert.Equal(0, SpriteFactory.GetRefCountOrZeroChecked(texture));
			SpriteFactory.AddAtlasDisposalUpdate();
			EngineHost.Step();
			Assert.True(texture == null);
			Assert.Equal(-1, SpriteFactory.GetRefCountOrZeroChecked(texture));
		}
	}
}
