using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Program.Tests.WebRequests
{
	/// <summary>A small HTTP server on 127.0.0.1 (a free port) answering each request with the given handler.</summary>
	sealed class LocalHttpServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		public readonly string Url;

		public LocalHttpServer(Func<HttpListenerContext, Task> handle)
		{
			Url = "http://127.0.0.1:" + EngineTest.FreePort() + "/";
			listener.Prefixes.Add(Url);
			listener.Start();
			Task.Run(async () =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext context;
					try { context = await listener.GetContextAsync(); }
					catch (Exception) { return; }
					_ = Task.Run(async () =>
					{
						try { await handle(context); context.Response.Close(); }
						catch (Exception) { }
					});
				}
			});
		}

		/// <summary>Answers with the request's method, content type and body, one per line.</summary>
		public static async Task Echo(HttpListenerContext c)
		{
			string body = await new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEndAsync();
			await Reply(c, c.Request.HttpMethod + "\n" + c.Request.ContentType + "\n" + body);
		}

		public static Task Reply(HttpListenerContext c, string text) => Reply(c, Encoding.UTF8.GetBytes(text));

		public static async Task Reply(HttpListenerContext c, byte[] bytes)
		{
			c.Response.ContentLength64 = bytes.Length;
			await c.Response.OutputStream.WriteAsync(bytes);
		}

		public void Dispose() => listener.Close();
	}
}
