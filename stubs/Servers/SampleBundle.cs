// The asset bundle of the samples (AssetBundleSample): GET /Content/AssetBundle.html answers Content/AssetBundle.ab
// shipped beside the server, a zip in the engine stand-in's bundle layout holding the texture "9443182_orig" (a blank
// placeholder image). It carries an ETag and stays fresh for an hour, so a second download comes from the HTTP cache.
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Servers
{
	public static class SampleBundle
	{
		public static void Map(WebApplication app)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Content", "AssetBundle.ab");
			app.MapGet("/Content/AssetBundle.html", (HttpContext c) =>
			{
				c.Response.Headers.ETag = "\"bundle-1\"";
				c.Response.Headers.CacheControl = "max-age=3600";
				return Results.File(file, "application/octet-stream");
			});
		}
	}
}
