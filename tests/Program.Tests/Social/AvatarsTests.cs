using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Program.Tests.WebRequests;
using Selravex.Social;
using UnityEngine;
using Xunit;

namespace Program.Tests.Social
{
	public class AvatarsTests : EngineTest
	{
		// A PNG header naming a 3x2 image: all the stand-in texture reads.
		static readonly byte[] Png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 3, 0, 0, 0, 2, 8, 6, 0, 0, 0 };

		// One download per user, callbacks for every request made while it was pending, the cache next time; a failed
		// download calls nothing back.
		[Fact]
		public void GetAvatarDownloadsOnceThenServesTheCache()
		{
			int hits = 0;
			using var server = new LocalHttpServer(c =>
			{
				Interlocked.Increment(ref hits);
				return c.Request.Url.AbsolutePath == "/a.png" ? LocalHttpServer.Reply(c, Png) : Task.FromResult(c.Response.StatusCode = 404);
			});
			var got = new List<string>();
			Avatars.GetAvatar(new ConfigEntry("gone", server.Url + "gone.png", "", ""), (name, tex) => got.Add(name));
			EngineHost.Step();
			var user = new ConfigEntry("u1", server.Url + "a.png", "", "");
			Texture first = null;
			Avatars.GetAvatar(user, (name, tex) => { got.Add(name); first = tex; });
			Avatars.GetAvatar(user, (name, tex) => got.Add(name + " again"));
			Assert.True(EngineHost.RunUntil(() => got.Count == 2, 10));
			Assert.Equal(new[] { "u1", "u1 again" }, got);
			Assert.Equal(2, hits);
			Assert.Equal((3, 2), (first.width, first.height));

			Texture cached = null;
			Avatars.GetAvatar(user, (name, tex) => cached = tex);
			Assert.Same(first, cached);
			Assert.Equal(2, hits);
		}
	}
}
