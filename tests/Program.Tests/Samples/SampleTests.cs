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
		/// <summary>Standard input that gives each line once the GUI shows its cue (quit when a cue does not come).</summary>
		sealed class GuiScript : TextReader
		{
			readonly Queue<(string cue, string line)> steps;

			public GuiScript((string cue, string line)[] steps) => this.steps = new Queue<(string, string)>(steps);

			public override string ReadLine()
			{
				if (steps.Count == 0)
					return null;
				var (cue, line) = steps.Dequeue();
				var watch = Stopwatch.StartNew();
				while (!EngineHost.GuiText.Contains(cue))
				{
					if (watch.Elapsed.TotalSeconds > 20)
						return "quit";
					Thread.Sleep(10);
				}
				return line;
			}
		}

		string Play(params (string cue, string line)[] script) =>
			RunPlayer(new GuiScript(script), "--proxy", Servers.Proxy.Uri.ToString(), "SampleSelector");

		[Fact]
		public void WebSocketSampleOpensSendsAndClosesAtTheTypedAddress()
		{
			string echo = "ws://127.0.0.1:" + Servers.Http.Port + "/ws";
			string output = Play(("[WebSocket Echo]", "click WebSocket Echo"),
				("[Open Web Socket]", "type 1 " + echo),
				("[" + echo + "]", "click Open Web Socket"),
				("[Send]", "click Send"),
				("-Message received:", "click Close"),
				("-WebSocket closed!", "quit"));

			Assert.Contains("-WebSocket Open!", output);
			Assert.Contains("-Message received: Hello World!", output);
			Assert.Contains("-WebSocket closed! Code: 1000 Message: Bye!", output);
			Assert.Contains("CONNECT 127.0.0.1:" + Servers.Http.Port, Servers.Proxy.Log);
		}

		[Fact]
		public void CacheMaintenanceDeletesEntriesOlderThanTheLifetime()
		{
			Get("/cached?old");
			Get("/cached?new");
			var library = (Dictionary<Uri, CacheEntry2>)typeof(CacheConfig).GetField("library", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			library[Url("/cached?old")].LastAccessUtc = DateTime.UtcNow.AddMinutes(-1);
			ulong size = CacheConfig.GetCacheSize();

			Play(("[Cache Maintenance]", "click Cache Maintenance"), ("[Maintenance]", "click Maintenance"), ("[Maintenance]", "quit"));

			Assert.Equal(new[] { Url("/cached?new") }, library.Keys);
			Assert.True(CacheConfig.GetCacheSize() < size);
		}
	}
}
