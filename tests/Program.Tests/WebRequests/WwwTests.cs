using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace Program.Tests.WebRequests
{
	public class WwwTests : EngineTest
	{
		static readonly byte[] Payload = Enumerable.Range(0, 300).Select(i => (byte)i).ToArray();

		// The engine stand-in's WWW that other parts rest on: a GET download, a 404, and forms posted url-encoded and multipart.
		[Fact]
		public void WwwDownloadsBytesAndPostsForms()
		{
			using var server = new LocalHttpServer(c =>
				c.Request.Url.AbsolutePath == "/f.bin" ? LocalHttpServer.Reply(c, Payload)
				: c.Request.Url.AbsolutePath == "/missing" ? Task.FromResult(c.Response.StatusCode = 404)
				: LocalHttpServer.Echo(c));
			var get = new WWW(server.Url + "f.bin");
			var missing = new WWW(server.Url + "missing");
			var form = new WWWForm();
			form.AddField("a b", "1&2");
			var urlEncoded = new WWW(server.Url, form);
			form.AddBinaryData("file", new byte[] { 65, 66 }, "x.bin", "image/png");
			string type = form.headers["Content-Type"];
			var multipart = new WWW(server.Url, form);
			Assert.True(EngineHost.RunUntil(() => get.isDone && missing.isDone && urlEncoded.isDone && multipart.isDone, 10));

			Assert.Null(get.error);
			Assert.Equal(Payload, get.bytes);
			Assert.Equal("404 Not Found", missing.error);
			Assert.Equal("POST\napplication/x-www-form-urlencoded\na+b=1%262", urlEncoded.text);
			string boundary = type.Substring(type.IndexOf("boundary=") + 9);
			Assert.Equal("POST\n" + type + "\n--" + boundary + "\r\nContent-Disposition: form-data; name=\"a b\"\r\n\r\n1&2\r\n--" + boundary
				+ "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"x.bin\"\r\nContent-Type: image/png\r\n\r\nAB\r\n--" + boundary + "--\r\n", multipart.text);
		}
	}
}
