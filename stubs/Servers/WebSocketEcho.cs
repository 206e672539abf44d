// WebSocket echo of the stand-in servers (/ws): every message comes back with its type; the server pings every
// 200 ms and drops a client that does not answer with a pong within a second; a close is answered with the same code.
using System;
using System.IO;
using System.Net.WebSockets;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Servers
{
	public static class WebSocketEcho
	{
		public static void Map(WebApplication app)
		{
			app.Map("/ws", async (HttpContext c) =>
			{
				if (!c.WebSockets.IsWebSocketRequest)
				{
					c.Response.StatusCode = 400;
					return;
				}
				using WebSocket ws = await c.WebSockets.AcceptWebSocketAsync(new WebSocketAcceptContext
				{
					KeepAliveInterval = TimeSpan.FromMilliseconds(200),
					KeepAliveTimeout = TimeSpan.FromSeconds(1)
				});
				var buffer = new byte[64 * 1024];
				while (ws.State == WebSocketState.Open)
				{
					var message = new MemoryStream();
					WebSocketReceiveResult result;
					do
					{
						result = await ws.ReceiveAsync(buffer, CancellationToken.None);
						message.Write(buffer, 0, result.Count);
					} while (!result.EndOfMessage);

					if (result.MessageType == WebSocketMessageType.Close)
						await ws.CloseAsync(result.CloseStatus ?? WebSocketCloseStatus.NormalClosure, result.CloseStatusDescription, CancellationToken.None);
					else
						await ws.SendAsync(message.ToArray(), result.MessageType, true, CancellationToken.None);
				}
			});
		}
	}
}
