// A small HTTP proxy of the stand-in servers: absolute-form requests are forwarded in origin form, CONNECT opens a
// tunnel. Loopback targets are reached as named; any other host is sent to the local HTTPS endpoint (a tunnel to port
// 443) or the local HTTP endpoint (anything else), so that URLs naming remote hosts reach the stand-ins. With
// RequiredAuthorization set, other requests get 407.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Servers
{
	public sealed class Proxy : IDisposable
	{
		readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		readonly TestServers servers;

		public Uri Uri { get; }

		/// <summary>The Proxy-Authorization value a request must carry, or null.</summary>
		public string RequiredAuthorization { get; set; }

		/// <summary>"METHOD target" of each request, with " auth VALUE" when it carried Proxy-Authorization.</summary>
		public readonly ConcurrentQueue<string> Log = new ConcurrentQueue<string>();

		public Proxy(TestServers servers)
		{
			this.servers = servers;
			listener.Start();
			Uri = new Uri("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/");
			_ = AcceptLoop();
		}

		async Task AcceptLoop()
		{
			while (true)
			{
				TcpClient client;
				try { client = await listener.AcceptTcpClientAsync(); }
				catch (Exception) { return; }
				_ = Handle(client);
			}
		}

		async Task Handle(TcpClient client)
		{
			using (client)
			{
				try
				{
					NetworkStream down = client.GetStream();
					string head = await ReadHead(down);
					if (head == null)
						return;
					string[] lines = head.Split("\r\n", StringSplitOptions.RemoveEmptyEntries);
					string[] first = lines[0].Split(' ');
					string auth = lines.FirstOrDefault(l => l.StartsWith("Proxy-Authorization:", StringComparison.OrdinalIgnoreCase))?.Substring(20).Trim();
					Log.Enqueue(first[0] + " " + first[1] + (auth != null ? " auth " + auth : ""));

					if (RequiredAuthorization != null && auth != RequiredAuthorization)
					{
						await Write(down, "HTTP/1.1 407 Proxy Authentication Required\r\nProxy-Authenticate: Basic realm=\"proxy\"\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
						return;
					}

					using var upstream = new TcpClient();
					if (first[0] == "CONNECT")
					{
						string[] hostPort = first[1].Split(':');
						int port = int.Parse(hostPort[1]);
						await upstream.ConnectAsync(IPAddress.Loopback, Local(hostPort[0], port, port == 443 ? servers.Https.Port : servers.Http.Port));
						await Write(down, "HTTP/1.1 200 Connection established\r\n\r\n");
					}
					else
					{
						var target = new Uri(first[1]);
						await upstream.ConnectAsync(IPAddress.Loopback, Local(target.Host, target.Port, servers.Http.Port));
						var sb = new StringBuilder(first[0] + " " + target.PathAndQuery + " " + first[2] + "\r\n");
						foreach (string line in lines.Skip(1).Where(l => !l.StartsWith("Proxy-", StringComparison.OrdinalIgnoreCase)))
							sb.Append(line).Append("\r\n");
						await Write(upstream.GetStream(), sb.Append("\r\n").ToString());
					}
					NetworkStream up = upstream.GetStream();
					await Task.WhenAny(down.CopyToAsync(up), up.CopyToAsync(down));
				}
				catch (Exception) { }
			}
		}

		static int Local(string host, int port, int fallbackPort) =>
			host == "127.0.0.1" || host == "localhost" ? port : fallbackPort;

		static async Task<string> ReadHead(NetworkStream s)
		{
			var bytes = new System.Collections.Generic.List<byte>();
			var one = new byte[1];
			while (!(bytes.Count >= 4 && bytes[^1] == '\n' && bytes[^2] == '\r' && bytes[^3] == '\n' && bytes[^4] == '\r'))
			{
				if (await s.ReadAsync(one, 0, 1) == 0)
					return null;
				bytes.Add(one[0]);
			}
			return Encoding.ASCII.GetString(bytes.ToArray());
		}

		static Task Write(NetworkStream s, string text)
		{
			byte[] bytes = Encoding.ASCII.GetBytes(text);
			return s.WriteAsync(bytes, 0, bytes.Length);
		}

		public void Dispose() => listener.Stop();
	}
}
