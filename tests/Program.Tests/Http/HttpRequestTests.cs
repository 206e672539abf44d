using System;
using System.Text;
using Servers;
using Xunit;

namespace Program.Tests.Http
{
	public class HttpRequestTests : HttpTest
	{
		[Fact]
		public void MethodsBodiesAndEncodingsOverOneKeptAliveConnection()
		{
			HttpResponse hello = Get("/hello");
			Assert.Equal(200, hello.StatusCode);
			Assert.Equal(HttpEndpoints.Hello, hello.Text);
			Assert.Equal("12", hello.GetFirstHeader("content-length"));

			var post = new HTTPRequest(Url("/echo"), RequestFlags.Post) { RawBody = Encoding.UTF8.GetBytes("raw body") };
			Assert.Equal("raw body", Run(post).Response.Text);

			HttpResponse head = Run(new HTTPRequest(Url("/echo"), RequestFlags.Head)).Response;
			Assert.Equal("HEAD", head.GetFirstHeader("x-method"));
			Assert.Null(head.RawData);

			var urlEncoded = new HTTPRequest(Url("/form"), RequestFlags.Post);
			urlEncoded.AddField("name", "a b&c");
			Assert.Equal("name=a b&c\n", Run(urlEncoded).Response.Text);

			var multipart = new HTTPRequest(Url("/form"), RequestFlags.Post);
			multipart.AddField("note", "hi");
			multipart.AddBinaryData("file", new byte[] { 1, 2, 3 }, "f.bin", null);
			Assert.Equal("note=hi\nfile:f.bin:3\n", Run(multipart).Response.Text);

			Assert.Equal("one,two,three", Get("/chunked").Text);
			string expanded = string.Concat(System.Linq.Enumerable.Repeat(HttpEndpoints.Hello, 100));
			Assert.Equal(expanded, Get("/gzip").Text);
			Assert.Equal(expanded, Get("/deflate").Text);

			Assert.Single(Servers.Connections);

			// A body without a length runs until the server closes, even where its next bytes come late.
			var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			listener.Start();
			System.Threading.Tasks.Task.Run(async () =>
			{
				using var client = await listener.AcceptTcpClientAsync();
				var stream = client.GetStream();
				await stream.ReadAsync(new byte[4096]);
				await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nConnection: close\r\n\r\nfirst,"));
				await System.Threading.Tasks.Task.Delay(300);
				await stream.WriteAsync(Encoding.ASCII.GetBytes("second"));
			});
			Assert.Equal("first,second", Run(new HTTPRequest(new Uri("http://127.0.0.1:" + ((System.Net.IPEndPoint)listener.LocalEndpoint).Port + "/"))).Response.Text);
			listener.Stop();
		}

		[Fact]
		public void RedirectAndBasicAndDigestAuthentication()
		{
			HTTPRequest redirected = Run(new HTTPRequest(Url("/redirect")));
			Assert.Equal(HttpEndpoints.Hello, redirected.Response.Text);
			Assert.True(redirected.IsRedirected);
			Assert.Equal(1, redirected.RedirectCount);

			var basic = new HTTPRequest(Url("/basic")) { Authentication = new Notice(AuthenticationType.Basic, "user", "pass") };
			Assert.Equal("basic ok", Run(basic).Response.Text);

			var digest = new HTTPRequest(Url("/digest")) { Authentication = new Notice("user", "pass") };
			Assert.Equal("digest ok", Run(digest).Response.Text);
			Assert.Equal(2, Servers.Hits["/digest"]);

			var wrong = new HTTPRequest(Url("/digest")) { Authentication = new Notice("user", "wrong") };
			Assert.Equal(401, Run(wrong).Response.StatusCode);
		}

		[Fact]
		public void SlowAnswerTimesOutAndClosedPortEndsInError()
		{
			var slow = new HTTPRequest(Url("/slow")) { Timeout = TimeSpan.FromSeconds(1) };
			Assert.Equal(RequestState.TimedOut, Run(slow).State);

			HTTPRequest refused = Run(new HTTPRequest(new Uri("http://127.0.0.1:" + FreePort() + "/")));
			Assert.Equal(RequestState.Error, refused.State);
			Assert.NotNull(refused.RequestException);
		}
	}
}
