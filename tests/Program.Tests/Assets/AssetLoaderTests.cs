using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Program.Tests.Assets
{
	public class AssetLoaderTests : EngineTest
	{
		readonly string shipped = Resources.Root;

		// The shipped Resources folder plus a few assets of each kind, in a folder of the test's own.
		public AssetLoaderTests()
		{
			string root = Path.Combine(DataDir, "Resources");
			foreach (string f in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
			{
				string to = Path.Combine(root, Path.GetRelativePath(shipped, f));
				Directory.CreateDirectory(Path.GetDirectoryName(to));
				File.Copy(f, to);
			}
			File.WriteAllText(Path.Combine(root, "ui/hello.txt"), "hi");
			File.WriteAllText(Path.Combine(root, "ui/data.json"), "{\"a\":1}");
			File.WriteAllBytes(Path.Combine(root, "ui/blob.bytes"), new byte[] { 1, 2, 3 });
			File.WriteAllBytes(Path.Combine(root, "ui/blip.wav"), new byte[4]);
			File.WriteAllText(Path.Combine(root, "ui/box.prefab"), "SceneConfig\n");
			File.Copy(Path.Combine(root, "ui/no_image.png"), Path.Combine(root, "ui/pic.png"));
			Resources.Root = root;
		}

		public override void Dispose()
		{
			Resources.Root = shipped;
			base.Dispose();
		}

		// Each kind loads through the resource path; a missing texture is the "no image" one, with an error logged;
		// instances and loaded prefabs are released (destroyed).
		[Fact]
		public void LoadsEachKindFromResourcesAndReleases()
		{
			var log = new List<string>();
			Application.logMessageReceived += (text, stack, type) => log.Add(text);

			Assert.Equal("hi", AssetLoader.LoadText("ui", "hello"));
			Assert.Equal(1, AssetLoader.LoadJson<Dictionary<string, int>>("ui", "data")["a"]);
			Assert.Equal(new byte[] { 1, 2, 3 }, AssetLoader.LoadBytes("ui", "blob"));
			Assert.Equal("blip", AssetLoader.LoadAudio("ui", "blip").name);
			Assert.Equal(8, AssetLoader.LoadTexture("ui", "pic").width);
			Assert.Equal("pic", AssetLoader.LoadSprite("ui", "pic").name);
			Assert.Same(AssetLoader.NoImageTexture, AssetLoader.LoadTexture("ui", "nope"));
			Assert.Contains("LoadObject Not Found - assets/gamedata/resources/ui/nope", log);

			GameObject box = AssetLoader.CreateInstance("ui", "box");
			Assert.Equal("box", box.name);
			Assert.NotNull(box.GetComponent<SceneConfig>());
			GameObject prefab = AssetLoader.LoadPrefab("ui", "box");
			AssetLoader.ReleaseObject(box);
			AssetLoader.ReleaseObject(prefab);
			AssetLoader.CollectUnusedAssets();
			Assert.True(box == null && prefab == null);
		}
	}
}
