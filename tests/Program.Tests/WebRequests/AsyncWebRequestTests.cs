using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace Program.Tests.WebRequests
{
	public class AsyncWebRequestTests : EngineTest
	{
		static readonly byte[] Payload = Enumerable.Range(0, 20000).Select(i => (byte)(i * 7)).ToArray();
		int hits;

		// /data.json, /f.bin, /halves (f.bin with a pause halfway), /stall (headers and two bytes of ten, then silence); anything else echoes.
		LocalHttpServer Serve() => new LocalHttpServer(async c =>
		{
			Interlocked.Increment(ref hits);
			switch (c.Request.Url.AbsolutePath)
			{
				case "/data.json": await LocalHttpServer.Reply(c, "{\"a\":1,\"b\":2}"); break;
				case "/f.bin": await LocalHttpServer.Reply(c, Payload); break;
				case "/halves":
					c.Response.ContentLength64 = Payload.Length;
					await c.Response.OutputStream.WriteAsync(Payload.AsMemory(0, 10000));
					await c.Response.OutputStream.FlushAsync();
					await Task.Delay(300);
					await c.Response.OutputStream.WriteAsync(Payload.AsMemory(10000));
					break;
				case "/stall":
					c.Response.ContentLength64 = 10;
					await c.Response.OutputStream.WriteAsync(new byte[2]);
					await c.Response.OutputStream.FlushAsync();
					await Task.Delay(5000);
					break;
				default: await LocalHttpServer.Echo(c); break;
			}
		});

		/// <summary>Starts the request and runs frames until Succeeded or Failed fires; returns the body ("" for a file) or "failed: error".</summary>
		static string Await(AsyncWebRequest request, Action<AsyncWebRequest> start)
		{
			string got = null;
			request.Succeeded += r => got = r.ResponseTextProperty ?? "";
			request.Failed += r => got = "failed: " + r.ErrorSummaryProperty;
			start(request);
			Assert.True(EngineHost.RunUntil(() => got != null, 10));
			return got;
		}

		[Fact]
		public void GetAndPostFireSucceededWithTheBody_AnUntrustedUrlFailsAtOnce()
		{
			using LocalHttpServer server = Serve();
			var get = new AsyncWebRequest();
			Assert.Equal("{\"a\":1,\"b\":2}", Await(get, r => r.StartGet(server.Url + "data.json", false)));
			Assert.Equal(2, get.ParseJson<Dictionary<string, int>>()["b"]);
			Assert.Equal(1f, get.DownloadProgress);
			Assert.Equal("POST\napplication/x-www-form-urlencoded\na+b%26c", Await(new AsyncWebRequest(), r => r.StartPost(server.Url + "p", "a b&c", false)));
			Assert.Equal("POST\napplication/x-www-form-urlencoded\nx=1+2&y=3",
				Await(new AsyncWebRequest(), r => r.StartPostWithHeaders(server.Url + "p", new Dictionary<string, string> { ["x"] = "1 2", ["y"] = "3" }, false)));

			string failure = null;
			var untrusted = new AsyncWebRequest();
			untrusted.Failed += r => failure = r.ErrorSummaryProperty;
			untrusted.StartGet(server.Url + "data.json", true);
			Assert.Equal("HTTPS certificate check error", failure);
			EngineHost.Run(5);
			Assert.Equal(3, hits);
			Assert.Equal("{\"a\":1,\"b\":2}", Await(untrusted, r => r.StartGet(server.Url + "data.json", false)));
		}

		[Fact]
		public void AServerThatStallsAfterTheHeadersFailsWithTheTimeout()
		{
			using LocalHttpServer server = Serve();
			Assert.Equal("failed: Failed with timeout", Await(new AsyncWebRequest(0.5f), r => r.StartGet(server.Url + "stall", false)));
			Assert.InRange(Time.realtimeSinceStartup, 0.5f, 4f);
		}

		[Fact]
		public void ResumableDownloadWritesTheFileThroughItsTempFile_AnErrorRemovesBoth()
		{
			using LocalHttpServer server = Serve();
			string path = Path.Combine(DataDir, "dl", "f.bin"), temp = Path.Combine(DataDir, "dl", "f_download.selravex");
			var download = new ResumableDownloadHandler(path);
			bool tempDuringDownload = false;
			download.Progressed += r => tempDuringDownload |= File.Exists(temp) && !File.Exists(path);
			Await(download, r => r.StartGet(server.Url + "halves", false));
			Assert.True(tempDuringDownload);
			Assert.Equal(Payload, File.ReadAllBytes(path));
			Assert.False(File.Exists(temp));

			Assert.Equal("failed: Failed with timeout", Await(new ResumableDownloadHandler(path, 0.5f), r => r.StartGet(server.Url + "stall", false)));
			Assert.False(File.Exists(path));
			Assert.False(File.Exists(temp));
		}

		[Fact]
		public void RequestFactoryFetchHelpersStartTheRequestsWithTheirHandlersWired()
		{
			using LocalHttpServer server = Serve();
			string path = Path.Combine(DataDir, "f.bin"), saved = null, failed = null;
			int progress = 0;
			RequestFactory.FetchWithUrlAndData(server.Url + "f.bin", path, r => saved = r.GetUserData<string>(), r => failed = r.ErrorSummaryProperty,
				r => progress++, "tag", 5f, false);
			Assert.True(EngineHost.RunUntil(() => saved != null || failed != null, 10));
			Assert.Equal("tag", saved);
			Assert.True(progress > 0);
			Assert.Equal(Payload, File.ReadAllBytes(path));

			string body = null;
			RequestFactory.FetchWithDataPlain(server.Url + "data.json", r => body = r.ResponseTextProperty, r => failed = r.ErrorSummaryProperty, option: false);
			Assert.True(EngineHost.RunUntil(() => body != null, 10));
			Assert.Equal("{\"a\":1,\"b\":2}", body);
			// The helpers check the certificate by default: a URL outside the trusted pattern fails at once.
			RequestFactory.FetchWithErrorHandler(server.Url + "data.json", r => body = "no", r => failed = r.ErrorSummaryProperty);
			Assert.Equal("HTTPS certificate check error", failed);
		}
	}
}
