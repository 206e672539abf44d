// Stand-in for UnityEngine.Networking (UnityWebRequest, its async operation and the download handlers): real HTTP(S)
// over HttpClient, and file:/// URLs from disk. The body is read on a worker thread; the state changes and the download
// handler's hooks (ReceiveContentLength, ReceiveData, CompleteContent) run on the main loop through EngineHost.Post.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UnityWebRequest
	{
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly Dictionary<string, string> headers = new Dictionary<string, string>();
		readonly string method;
		byte[] body;
		UnityWebRequestAsyncOperation operation;

		public UnityWebRequest(string url, string method)
		{
			this.url = url;
			this.method = method;
			downloadHandler = new DownloadHandlerBuffer();
		}

		public string url { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public ulong downloadedBytes { get; private set; }
		public bool isDone { get; private set; }
		public bool isError { get; private set; }
		public long responseCode { get; private set; }
		public string error { get; private set; }

		public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET");

		/// <summary>Posts the string URL-escaped as a form body.</summary>
		public static UnityWebRequest Post(string uri, string postData) => Form(uri, WWW.EscapeURL(postData));

		public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields) =>
			Form(uri, string.Join("&", formFields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value))));

		static UnityWebRequest Form(string uri, string encoded)
		{
			var request = new UnityWebRequest(uri, "POST") { body = Encoding.UTF8.GetBytes(encoded) };
			request.headers["Content-Type"] = "application/x-www-form-urlencoded";
			return request;
		}

		public UnityWebRequestAsyncOperation Send()
		{
			operation = new UnityWebRequestAsyncOperation { webRequest = this };
			Task.Run(Run);
			return operation;
		}

		public void Abort() => Finish("Request aborted");

		async Task Run()
		{
			var buffer = new byte[(downloadHandler as DownloadHandlerScript)?.bufferSize ?? 65536];
			try
			{
				using WebFetch.Response response = await WebFetch.Open(url, method, body, headers, cancel.Token);
				EngineHost.Post(() =>
				{
					if (isDone) return;
					responseCode = response.Code;
					if (response.Length >= 0) downloadHandler?.ReceiveContentLength((int)response.Length);
				});
				for (int n; (n = await response.Body.ReadAsync(buffer, 0, buffer.Length, cancel.Token)) > 0;)
				{
					byte[] chunk = buffer.Take(n).ToArray();
					EngineHost.Post(() =>
					{
						if (isDone) return;
						downloadedBytes += (ulong)chunk.Length;
						if (downloadHandler != null && !downloadHandler.ReceiveData(chunk, chunk.Length)) Abort();
					});
				}
				EngineHost.Post(() =>
				{
					if (isDone) return;
					downloadHandler?.CompleteContent();
					if (response.Code >= 400) error = "HTTP/1.1 " + response.Code + " " + response.Reason;
					isDone = true;
					operation.isDone = true;
				});
			}
			catch (Exception e)
			{
				EngineHost.Post(() => Finish(WebFetch.Describe(e)));
			}
		}

		void Finish(string failure)
		{
			if (isDone) return;
			cancel.Cancel();
			isError = true;
			error = failure;
			isDone = true;
			if (operation != null) operation.isDone = true;
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }
	}

	public class DownloadHandler
	{
		public byte[] data => GetData();
		public string text => data == null ? null : Encoding.UTF8.GetString(data);

		protected virtual byte[] GetData() => null;
		protected virtual float GetProgress() => 0f;
		protected internal virtual bool ReceiveData(byte[] data, int dataLength) => true;
		protected internal virtual void ReceiveContentLength(int contentLength) { }
		protected internal virtual void CompleteContent() { }
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler
	{
		readonly MemoryStream received = new MemoryStream();

		protected override byte[] GetData() => received.ToArray();

		protected internal override bool ReceiveData(byte[] data, int dataLength)
		{
			received.Write(data, 0, dataLength);
			return true;
		}
	}

	/// <summary>A handler whose subclass takes the body chunk by chunk, at most the preallocated buffer's size each.</summary>
	public class DownloadHandlerScript : DownloadHandler
	{
		internal readonly int bufferSize;
		public DownloadHandlerScript(byte[] preallocatedBuffer) { bufferSize = preallocatedBuffer.Length; }
	}

	/// <summary>The HTTP client behind UnityWebRequest and WWW (not a Unity type).</summary>
	internal static class WebFetch
	{
		static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { Proxy = new HostProxy(), AutomaticDecompression = DecompressionMethods.All })
		{
			Timeout = Timeout.InfiniteTimeSpan
		};

		/// <summary>Sends through EngineHost.Proxy when it is set (loopback addresses too), else directly.</summary>
		sealed class HostProxy : IWebProxy
		{
			public ICredentials Credentials { get; set; }
			public Uri GetProxy(Uri destination) => new Uri(EngineHost.Proxy);
			public bool IsBypassed(Uri host) => string.IsNullOrEmpty(EngineHost.Proxy);
		}

		internal sealed class Response : IDisposable
		{
			internal int Code;
			internal string Reason;
			internal long Length = -1;
			internal Stream Body;
			internal HttpResponseMessage Message;

			public void Dispose()
			{
				Body?.Dispose();
				Message?.Dispose();
			}
		}

		/// <summary>Sends the request and returns once the headers are in; the body is read from Response.Body.</summary>
		internal static async Task<Response> Open(string url, string method, byte[] body, IDictionary<string, string> headers, CancellationToken cancel)
		{
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				var file = File.OpenRead(Uri.UnescapeDataString(url.Substring(7)));
				return new Response { Code = 200, Reason = "OK", Length = file.Length, Body = file };
			}
			var request = new HttpRequestMessage(new HttpMethod(method), url);
			if (body != null) request.Content = new ByteArrayContent(body);
			foreach (KeyValuePair<string, string> h in headers ?? new Dictionary<string, string>())
				if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value))
					request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
			HttpResponseMessage message = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancel);
			return new Response
			{
				Code = (int)message.StatusCode,
				Reason = message.ReasonPhrase,
				Length = message.Content.Headers.ContentLength ?? -1,
				Body = await message.Content.ReadAsStreamAsync(cancel),
				Message = message
			};
		}

		internal static string Describe(Exception e) => (e.InnerException ?? e).Message;
	}
}
