// Stand-in for a classic (1.x/2.x protocol) SignalR server: /signalr with the samples' hubs and /streaming-connection,
// a persistent connection that streams messages. Each answers negotiate, connect and reconnect (webSockets,
// serverSentEvents, longPolling), start, send, poll, abort and ping. The hubs: seven auth hubs (joined on start,
// invokedFromClient broadcasts invoked; the username and roles headers of the negotiate request are the user) and
// typeddemohub (echo calls the caller's Echo back; longRunningJob reports progress, then its result; fail throws).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Servers
{
	public sealed class SignalRServer
	{
		/// <summary>The transports /connect accepts (negotiate offers WebSockets only when it is here).</summary>
		public readonly HashSet<string> Transports = new HashSet<string> { "webSockets", "serverSentEvents", "longPolling" };

		/// <summary>Time between two keep-alive messages and between two streamed messages.</summary>
		static readonly TimeSpan KeepAlive = TimeSpan.FromSeconds(10), StreamInterval = TimeSpan.FromMilliseconds(200);

		readonly ConcurrentDictionary<string, Client> clients = new ConcurrentDictionary<string, Client>();
		CancellationToken stopping;

		sealed class Client
		{
			public string Token, Id, User, Roles;
			public bool Hubs;
			public string[] HubNames = new string[0];
			public readonly Channel<string> Outbox = Channel.CreateUnbounded<string>();
			public readonly CancellationTokenSource Aborted = new CancellationTokenSource();
			public CancellationTokenSource Dropped = new CancellationTokenSource();
			public int MessageId, Echoes;

			public bool Authenticated => !string.IsNullOrEmpty(User);
			public bool InRole(string role) => (Roles ?? "").Split(',').Any(r => r.Trim() == role);
		}

		/// <summary>Ends every client's transport (socket, event stream or poll) as a lost network would; the clients stay known.</summary>
		public void DropTransports()
		{
			foreach (Client client in clients.Values)
				Interlocked.Exchange(ref client.Dropped, new CancellationTokenSource()).Cancel();
		}

		public static SignalRServer Map(WebApplication app)
		{
			var server = new SignalRServer { stopping = app.Lifetime.ApplicationStopping };
			app.Map("/signalr/{action}", c => server.Handle(c, true));
			app.Map("/streaming-connection/{action}", c => server.Handle(c, false));
			return server;
		}

		async Task Handle(HttpContext c, bool hubs)
		{
			string action = (string)c.Request.RouteValues["action"];
			IQueryCollection query = c.Request.Query;
			if (action == "negotiate")
			{
				var client = new Client { Token = Guid.NewGuid().ToString(), Id = Guid.NewGuid().ToString("N"), Hubs = hubs,
					User = c.Request.Headers["username"], Roles = c.Request.Headers["roles"] };
				if (hubs && !string.IsNullOrEmpty(query["connectionData"]))
					client.HubNames = JsonDocument.Parse(query["connectionData"].ToString()).RootElement.EnumerateArray()
						.Select(h => h.GetProperty("Name").GetString()).ToArray();
				clients[client.Token] = client;
				await Reply(c, new { Url = c.Request.PathBase + "/" + (hubs ? "signalr" : "streaming-connection"), ConnectionToken = client.Token,
					ConnectionId = client.Id, KeepAliveTimeout = KeepAlive.TotalSeconds * 2, DisconnectTimeout = 30.0, ConnectionTimeout = 110.0,
					TryWebSockets = Transports.Contains("webSockets"), ProtocolVersion = "1.5", TransportConnectTimeout = 5.0, LongPollDelay = 0.0 });
				return;
			}
			if (action == "ping")
			{
				await Reply(c, new { Response = "pong" });
				return;
			}
			if (!clients.TryGetValue(query["connectionToken"].ToString(), out Client me) || me.Hubs != hubs)
			{
				c.Response.StatusCode = 400;
				return;
			}
			using var cancel = CancellationTokenSource.CreateLinkedTokenSource(me.Aborted.Token, me.Dropped.Token, c.RequestAborted, stopping);
			string transport = query["transport"];
			switch (action)
			{
				case "connect":
				case "reconnect":
					if (!Transports.Contains(transport))
						c.Response.StatusCode = 400;
					else if (transport == "webSockets")
						await WebSocketConnection(c, me, action == "connect", cancel.Token);
					else if (transport == "serverSentEvents")
						await EventStream(c, me, cancel.Token);
					else if (action == "connect")
						await c.Response.WriteAsync("{\"C\":\"" + Interlocked.Increment(ref me.MessageId) + "\",\"S\":1,\"M\":[]}");
					else
						await Poll(c, me, cancel.Token);
					break;
				case "start":
					await Reply(c, new { Response = "started" });
					if (hubs)
						foreach (string hub in me.HubNames.Where(h => CanReceive(h, me)))
							Push(me, hub, "joined", me.Id, DateTime.Now.ToString(), new { IsAuthenticated = me.Authenticated, IsAdmin = me.InRole("Admin"), UserName = me.User ?? "" });
					else
						_ = Stream(me);
					break;
				case "send":
					IFormCollection form = await c.Request.ReadFormAsync();
					await c.Response.WriteAsync(await Invoke(me, form["data"]) ?? "");
					break;
				case "poll":
					await Poll(c, me, cancel.Token);
					break;
				case "abort":
					clients.TryRemove(me.Token, out _);
					me.Aborted.Cancel();
					break;
				default:
					c.Response.StatusCode = 404;
					break;
			}
		}

		static Task Reply(HttpContext c, object value)
		{
			c.Response.ContentType = "application/json";
			return c.Response.WriteAsync(JsonSerializer.Serialize(value));
		}

		/// <summary>Queues a hub's call of a client method.</summary>
		static void Push(Client to, string hub, string method, params object[] args) =>
			to.Outbox.Writer.TryWrite(JsonSerializer.Serialize(new { H = hub, M = method, A = args }));

		static bool CanReceive(string hub, Client c) => hub.ToLowerInvariant() switch
		{
			"authhub" or "inheritauthhub" => c.Authenticated,
			"adminauthhub" => c.InRole("Admin"),
			"userandroleauthhub" => c.User == "User" && c.InRole("Admin"),
			_ => true
		};

		static bool CanSend(string hub, Client c) => hub.ToLowerInvariant() switch
		{
			"invokeauthhub" => c.InRole("Admin") || c.InRole("Invoker"),
			"incomingauthhub" => c.Authenticated,
			_ => CanReceive(hub, c)
		};

		/// <summary>Runs a hub method call {"H","M","A","I"} and gives the result or error message (null for other data).</summary>
		async Task<string> Invoke(Client me, string data)
		{
			JsonElement call = JsonDocument.Parse(data).RootElement;
			if (!me.Hubs || call.ValueKind != JsonValueKind.Object || !call.TryGetProperty("I", out JsonElement id))
				return null;
			string hub = call.GetProperty("H").GetString(), method = call.GetProperty("M").GetString().ToLowerInvariant(), I = id.ToString();
			JsonElement[] args = call.GetProperty("A").EnumerateArray().ToArray();
			if (hub.ToLowerInvariant() == "typeddemohub")
			{
				switch (method)
				{
					case "echo":
						Push(me, hub, "Echo", args[0].GetString(), Interlocked.Increment(ref me.Echoes));
						return JsonSerializer.Serialize(new { I });
					case "longrunningjob":
						foreach (int percent in new[] { 50, 100 })
							me.Outbox.Writer.TryWrite(JsonSerializer.Serialize(new { I = "P|" + I, P = new { I, D = percent } }));
						await Task.Delay(500);
						return JsonSerializer.Serialize(new { I, R = "done" });
					case "fail":
						return JsonSerializer.Serialize(new { I, E = "The job failed.", T = "at TypedDemoHub.Fail()" });
				}
			}
			else if (method == "invokedfromclient")
			{
				if (!CanSend(hub, me))
					return JsonSerializer.Serialize(new { I, E = "Authorization failed: " + hub + ".invokedFromClient" });
				foreach (Client other in clients.Values.Where(o => o.Hubs && o.HubNames.Contains(hub, StringComparer.OrdinalIgnoreCase) && CanReceive(hub, o)))
					Push(other, hub, "invoked", me.Id, DateTime.Now.ToString());
				return JsonSerializer.Serialize(new { I });
			}
			return JsonSerializer.Serialize(new { I, E = "'" + method + "' method could not be resolved." });
		}

		/// <summary>The persistent connection's messages, one per StreamInterval until the client aborts.</summary>
		async Task Stream(Client me)
		{
			for (int n = 1; !me.Aborted.IsCancellationRequested && !stopping.IsCancellationRequested; n++)
			{
				me.Outbox.Writer.TryWrite(JsonSerializer.Serialize("Streaming message " + n + " at " + DateTime.Now.ToString("HH:mm:ss.fff")));
				try { await Task.Delay(StreamInterval, me.Aborted.Token); } catch (OperationCanceledException) { }
			}
		}

		/// <summary>Waits up to the wait time for queued messages and frames all there are; null when none came.</summary>
		static async Task<string> Next(Client me, TimeSpan wait, CancellationToken cancel)
		{
			using var timeout = CancellationTokenSource.CreateLinkedTokenSource(cancel);
			timeout.CancelAfter(wait);
			var items = new List<string>();
			try
			{
				items.Add(await me.Outbox.Reader.ReadAsync(timeout.Token));
				while (me.Outbox.Reader.TryRead(out string more))
					items.Add(more);
			}
			catch (OperationCanceledException)
			{
				return null;
			}
			return "{\"C\":\"" + Interlocked.Increment(ref me.MessageId) + "\",\"M\":[" + string.Join(",", items) + "]}";
		}

		/// <summary>Sends the queued messages as they come, and a keep-alive {} when none came for a while.</summary>
		async Task Pump(Client me, Func<string, Task> send, CancellationToken cancel)
		{
			try
			{
				while (true)
				{
					string next = await Next(me, KeepAlive, cancel);
					if (cancel.IsCancellationRequested)
						break;
					await send(next ?? "{}");
				}
			}
			catch (Exception e) when (e is OperationCanceledException || e is WebSocketException || e is ObjectDisposedException)
			{
			}
		}

		async Task Poll(HttpContext c, Client me, CancellationToken cancel)
		{
			c.Response.ContentType = "application/json";
			await c.Response.WriteAsync(await Next(me, TimeSpan.FromSeconds(5), cancel) ?? "{\"C\":\"" + me.MessageId + "\",\"M\":[]}");
		}

		async Task EventStream(HttpContext c, Client me, CancellationToken cancel)
		{
			c.Response.ContentType = "text/event-stream";
			await c.Response.WriteAsync("data: initialized\n\n");
			await c.Response.Body.FlushAsync();
			await Pump(me, async text =>
			{
				await c.Response.WriteAsync("data: " + text + "\n\n", cancel);
				await c.Response.Body.FlushAsync(cancel);
			}, cancel);
		}

		async Task WebSocketConnection(HttpContext c, Client me, bool connect, CancellationToken cancel)
		{
			if (!c.WebSockets.IsWebSocketRequest)
			{
				c.Response.StatusCode = 400;
				return;
			}
			using WebSocket ws = await c.WebSockets.AcceptWebSocketAsync();
			var gate = new SemaphoreSlim(1);
			async Task Send(string text)
			{
				await gate.WaitAsync();
				try { await ws.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, cancel); }
				finally { gate.Release(); }
			}
			if (connect)
				await Send("{\"C\":\"" + Interlocked.Increment(ref me.MessageId) + "\",\"S\":1,\"M\":[]}");
			Task pump = Pump(me, Send, cancel);
			var buffer = new byte[64 * 1024];
			try
			{
				while (ws.State == WebSocketState.Open)
				{
					var message = new List<byte>();
					WebSocketReceiveResult result;
					do
					{
						result = await ws.ReceiveAsync(buffer, cancel);
						message.AddRange(buffer.Take(result.Count));
					} while (!result.EndOfMessage);
					if (result.MessageType == WebSocketMessageType.Close)
						break;
					string text = Encoding.UTF8.GetString(message.ToArray());
					_ = Task.Run(async () => { string reply = await Invoke(me, text); if (reply != null) await Send(reply); });
				}
				await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
			}
			catch (Exception e) when (e is OperationCanceledException || e is WebSocketException)
			{
			}
			await pump;
		}
	}
}
