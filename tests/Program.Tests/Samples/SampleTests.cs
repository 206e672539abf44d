using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Program.Tests.Http;
using UnityEngine;
using Xunit;

namespace Program.Tests.Samples
{
	/// <summary>
	/// The samples as a user runs them: the player started with SampleSelector and --proxy at the stand-in servers (in
	/// this process), clicks and typing on its standard input.
	/// </summary>
	public class SampleTests : HttpTest
	{
		/// <summary>Standard input that gives each line once the GUI is ready for it (quit when it does not get ready).</summary>
		sealed class GuiScript : TextReader
		{
			readonly Queue<(Func<string, bool> ready, string line)> steps;

			public GuiScript((Func<string, bool>, string)[] steps) => this.steps = new Queue<(Func<string, bool>, string)>(steps);

			public override string ReadLine()
			{
				if (steps.Count == 0)
					return null;
				var (ready, line) = steps.Dequeue();
				var watch = Stopwatch.StartNew();
				while (!ready(EngineHost.GuiText))
				{
					if (watch.Elapsed.TotalSeconds > 20)
						return "quit";
					Thread.Sleep(10);
				}
				return line;
			}
		}

		/// <summary>Ready when the GUI shows the text at least this many times.</summary>
		static Func<string, bool> Shows(string text, int times = 1) => gui => gui.Split(text).Length > times;

		static string LastFrame(string output) => output.Substring(output.LastIndexOf("--- GUI ---"));

		string Play(params (Func<string, bool>, string)[] script) =>
			RunPlayer(new GuiScript(script), "--proxy", Servers.Proxy.Uri.ToString(), "SampleSelector");

		[Fact]
		public void WebSocketSampleOpensSendsAndClosesAtTheTypedAddress()
		{
			string echo = "ws://127.0.0.1:" + Servers.Http.Port + "/ws";
			string output = Play((Shows("[WebSocket Echo]"), "click WebSocket Echo"),
				(Shows("[Open Web Socket]"), "type 1 " + echo),
				(Shows("[" + echo + "]"), "click Open Web Socket"),
				(Shows("[Send]"), "click Send"),
				(Shows("-Message received:"), "click Close"),
				(Shows("-WebSocket closed!"), "quit"));

			Assert.Contains("-WebSocket Open!", output);
			Assert.Contains("-Message received: Hello World!", output);
			Assert.Contains("-WebSocket closed! Code: 1000 Message: Bye!", output);
			Assert.Contains("CONNECT 127.0.0.1:" + Servers.Http.Port, Servers.Proxy.Log);
		}

		[Fact]
		public void AuthenticationSampleHubsJoinThenSeeTheUserAfterLogIn()
		{
			string output = Play((Shows("[SignalR Authentication]"), "click SignalR Authentication"),
				(Shows("IsAuthenticated: False IsAdmin: False UserName: ", 3), "type 1 User"),
				(Shows("[Log in]"), "type 2 Admin"),
				(Shows("[Log in]"), "click Log in"),
				(Shows("UserName: User", 7), "quit"));

			Assert.Equal(7, LastFrame(output).Split("joined at").Length - 1);
			Assert.Equal(7, LastFrame(output).Split("IsAuthenticated: True IsAdmin: True UserName: User").Length - 1);
			Assert.Contains("CONNECT besthttpsignalr.azurewebsites.net:443", Servers.Proxy.Log);
		}

		[Fact]
		public void StreamingSampleShowsStateChangesAndServerMessages()
		{
			string output = Play((Shows("[SignalR Streaming]"), "click SignalR Streaming"), (Shows("[Server Message]", 2), "quit"));

			Assert.Contains("[State Change] Initial => Negotiating", output);
			Assert.Contains("[State Change] Connecting => Connected", output);
			Assert.Contains("[Server Message] Streaming message 2", output);
			Assert.Contains(Servers.Proxy.Log, l => l.StartsWith("GET http://besthttpsignalr.azurewebsites.net/streaming-connection/negotiate"));
		}

		[Fact]
		public void AssetBundleSampleDownloadsTheTextureThenLoadsItFromTheCacheOnTheNextRun()
		{
			(Func<string, bool>, string)[] download = { (Shows("[Asset Bundle]"), "click Asset Bundle"),
				(Shows("[Start Download]"), "click Start Download"), (Shows("[image 9443182_orig"), "quit") };

			Assert.Contains("Status: AssetBundle downloaded! Loaded from local cache: False", Play(download));
			EngineHost.Reset();
			ResetLibrary();
			Application.persistentDataPath = DataDir;
			string second = Play(download);

			Assert.Contains("Status: AssetBundle downloaded! Loaded from local cache: True", second);
			Assert.Contains("[image 9443182_orig 64x64]", second);
			Assert.Equal(1, Servers.Hits["/Content/AssetBundle.html"]);
			Assert.Contains("CONNECT besthttp.azurewebsites.net:443", Servers.Proxy.Log);
		}

		[Fact]
		public void CacheMaintenanceDeletesEntriesOlderThanTheLifetime()
		{
			Get("/cached?old");
			Get("/cached?new");
			var library = (Dictionary<Uri, CacheEntry2>)typeof(CacheConfig).GetField("library", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			library[Url("/cached?old")].LastAccessUtc = DateTime.UtcNow.AddMinutes(-1);
			ulong size = CacheConfig.GetCacheSize();

			Play((Shows("[Cache Maintenance]"), "click Cache Maintenance"), (Shows("[Maintenance]"), "click Maintenance"), (Shows("[Maintenance]"), "quit"));

			Assert.Equal(new[] { Url("/cached?new") }, library.Keys);
			Assert.True(CacheConfig.GetCacheSize() < size);
		}
	}
}
