using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Program.Tests.Assets
{
	public class SceneLoaderTests : EngineTest
	{
		readonly string dataPath = Application.dataPath;
		readonly List<string> log = new List<string>();

		public override void Dispose()
		{
			Application.dataPath = dataPath;
			base.Dispose();
		}

		// A fresh start of the loader (its state is static) with the data folder and proxy setting given; returns the
		// payloads of the scene and config events once both came, and keeps the log.
		object[] LoadScene(string data, string proxy)
		{
			EngineHost.Reset();
			foreach (string name in new[] { "instance", "initialized", "<CachePath>k__BackingField" })
				SetStatic(typeof(SceneLoader), name, name == "initialized" ? false : null);
			foreach (string name in new[] { "loadedBundles", "loadedConfigs" })
				((System.Collections.IDictionary)typeof(SceneLoader).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
			Application.dataPath = data;
			EngineHost.Proxy = proxy;
			log.Clear();
			Application.logMessageReceived += (text, stack, type) => log.Add(text);
			var got = new object[2];
			SceneLoader.SharedInstance.addEventListener(SceneLoader.OnSceneLoadDone, e => got[0] = e.Data);
			SceneLoader.SharedInstance.addEventListener(SceneLoader.OnConfigLoadDone, e => got[1] = e.Data);
			EngineHost.Step();
			SceneLoader.GetScene("main");
			Assert.True(EngineHost.RunUntil(() => got[0] != null && got[1] != null, 10));
			return got;
		}

		// Downloaded from the scene server (reached through the proxy setting) and cached; next time read from the
		// cache with the server gone; with neither, the Resources prefabs.
		[Fact]
		public void DownloadsCachesThenLoadsFromCacheOrResources()
		{
			string data = Path.Combine(DataDir, "app");
			Servers.TestServers servers = Servers.TestServers.Start();
			string url = servers.Http.ToString();
			object[] got = LoadScene(data, url);
			Assert.IsType<GameObject>(got[0]);
			Assert.IsType<SceneConfig>(got[1]);
			Assert.True(File.Exists(Path.Combine(data, "Export/standaloneWindows/SceneRoot_main_config.ab")));
			servers.Dispose();

			got = LoadScene(data, url);
			Assert.IsType<SceneConfig>(got[1]);
			Assert.Contains(log, l => l.StartsWith("file:///") && l.EndsWith("SceneRoot_main.ab"));

			got = LoadScene(Path.Combine(DataDir, "other"), url);
			Assert.IsType<GameObject>(got[0]);
			Assert.IsType<SceneConfig>(got[1]);
		}
	}
}
