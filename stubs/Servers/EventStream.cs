// Server-Sent Events endpoint of the stand-in servers (/events): the first connection gets one event with id, name,
// two data lines and a retry time, then the stream ends; a reconnection (with Last-Event-ID) gets a second event and
// stays open.
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Servers
{
	public static class EventStream
	{
		public static void Map(WebApplication app)
		{
			app.MapGet("/events", async (HttpContext c) =>
			{
				c.Response.ContentType = "text/event-stream";
				if (string.IsNullOrEmpty(c.Request.Headers["Last-Event-ID"]))
				{
					await c.Response.WriteAsync(": first\nretry: 500\nid: 7\nevent: tick\ndata: a\ndata: b\n\n");
					return;
				}
				await c.Response.WriteAsync("id: 8\nevent: tock\ndata: again\n\n");
				await c.Response.Body.FlushAsync();
				try { await Task.Delay(Timeout.Infinite, c.RequestAborted); } catch (TaskCanceledException) { }
			});
		}
	}
}
