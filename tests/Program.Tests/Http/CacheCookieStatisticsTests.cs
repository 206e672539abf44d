using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Program.Tests.Http
{
	public class CacheCookieStatisticsTests : HttpTest
	{
		[Fact]
		public void FreshEntryIsServedFromDiskAndStaleOneRevalidates()
		{
			Assert.Equal("cached body 1", Get("/cached").Text);
			HttpResponse again = Get("/cached");
			Assert.Equal("cached body 1", again.Text);
			Assert.True(again.Uncompressed);
			Assert.Equal(1, Servers.Hits["/cached"]);

			Assert.Equal("revalidated body", Get("/revalidate").Text);
			HttpResponse revalidated = Get("/revalidate");
			Assert.Equal(304, revalidated.StatusCode);
			Assert.Equal("revalidated body", revalidated.Text);
			Assert.Equal("\"v1\"", Servers.Headers["/revalidate"]["If-None-Match"]);
		}

		[Fact]
		public void MaintainDropsOldEntriesThenShrinksToSize()
		{
			Get("/cached");
			Get("/revalidate");
			Assert.Equal(2, CacheConfig.GetCacheEntityCount());

			CacheConfig.Maintain(new TimedCount(TimeSpan.FromDays(1), (ulong)"revalidated body".Length));
			Assert.Equal(1, CacheConfig.GetCacheEntityCount());
			Assert.Equal((ulong)"revalidated body".Length, CacheConfig.GetCacheSize());

			CacheConfig.Maintain(new TimedCount(TimeSpan.Zero, 0));
			Assert.Equal(0, CacheConfig.GetCacheEntityCount());
			Assert.Equal(new[] { "Library" }, Directory.GetFiles(Path.Combine(DataDir, "HTTPCache")).Select(Path.GetFileName));
		}

		[Fact]
		public void CookieIsStoredSentBackSavedAndLoadedAgain()
		{
			Get("/setcookie");
			Assert.Equal("a=1", Get("/cookie").Text);
			// The connection's worker saves the jar, under the jar's lock, just after the callback has been queued:
			// the jar is set back and loaded again under that lock, so never in the middle of a save.
			Assert.True(EngineHost.RunUntil(() => File.Exists(Path.Combine(DataDir, "Cookies", "Library")), 5));
			Cookie loaded;
			lock (typeof(CookieJar).GetField("syncRoot", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))
			{
				ResetCookieJar();
				loaded = Assert.Single(CookieJar.AllCookies());
			}
			Assert.Equal("a=1", loaded.ToString());
			Assert.Equal("127.0.0.1", loaded.Domain);
		}

		[Fact]
		public void StatisticsCountConnectionsCacheAndCookies()
		{
			Get("/setcookie");
			Get("/cached");
			Statistics stats = HttpManager.GetStatistics(StatisticsFlags.Connections | StatisticsFlags.Cache | StatisticsFlags.Cookies);
			Assert.Equal(1, stats.FreeConnections);
			Assert.Equal(1, stats.CacheEntityCount);
			Assert.Equal((ulong)"cached body 1".Length, stats.CacheSize);
			Assert.Equal(1, stats.CookieCount);
			Assert.True(stats.CookieJarSize > 0);
		}
	}
}
