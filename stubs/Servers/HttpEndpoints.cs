// Plain HTTP test routes of the stand-in servers: text, echo, forms, chunked and compressed bodies, redirects,
// Basic and Digest authentication, a slow answer, cache validators and cookies.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Servers
{
	public static class HttpEndpoints
	{
		public const string Hello = "Hello World!";

		public static void Map(WebApplication app, TestServers servers)
		{
			app.MapGet("/hello", () => Results.Text(Hello));

			// Answers with the request body, its type in X-Content-Type and the method in X-Method.
			app.Map("/echo", async (HttpContext c) =>
			{
				var body = new MemoryStream();
				await c.Request.Body.CopyToAsync(body);
				c.Response.Headers["X-Content-Type"] = c.Request.ContentType ?? "";
				c.Response.Headers["X-Method"] = c.Request.Method;
				c.Response.ContentLength = body.Length;
				if (!HttpMethods.IsHead(c.Request.Method))
					await c.Response.Body.WriteAsync(body.ToArray());
			});

			// Fields as name=value lines, files as name:filename:length lines.
			app.MapPost("/form", async (HttpContext c) =>
			{
				IFormCollection form = await c.Request.ReadFormAsync();
				var sb = new StringBuilder();
				foreach (var field in form)
					sb.Append(field.Key).Append('=').Append(field.Value).Append('\n');
				foreach (IFormFile file in form.Files)
					sb.Append(file.Name).Append(':').Append(file.FileName).Append(':').Append(file.Length).Append('\n');
				return Results.Text(sb.ToString());
			});

			app.MapGet("/chunked", async (HttpContext c) =>
			{
				foreach (string part in new[] { "one,", "two,", "three" })
				{
					await c.Response.WriteAsync(part);
					await c.Response.Body.FlushAsync();
				}
			});

			app.MapGet("/gzip", (HttpContext c) => Compressed(c, "gzip", s => new GZipStream(s, CompressionLevel.Fastest, true)));
			app.MapGet("/deflate", (HttpContext c) => Compressed(c, "deflate", s => new ZLibStream(s, CompressionLevel.Fastest, true)));

			app.MapGet("/redirect", () => Results.Redirect("/hello"));

			app.MapGet("/basic", (HttpContext c) =>
			{
				string expected = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("user:pass"));
				if (c.Request.Headers.Authorization == expected)
					return Results.Text("basic ok");
				c.Response.Headers.WWWAuthenticate = "Basic realm=\"test\"";
				return Results.StatusCode(401);
			});

			app.MapGet("/digest", (HttpContext c) =>
			{
				if (DigestValid(c.Request.Headers.Authorization, "GET", "user", "pass"))
					return Results.Text("digest ok");
				c.Response.Headers.WWWAuthenticate = "Digest realm=\"test\", qop=\"auth\", nonce=\"" + Guid.NewGuid().ToString("N") + "\", opaque=\"5ccc\"";
				return Results.StatusCode(401);
			});

			app.MapGet("/slow", async () => { await Task.Delay(3000); return Results.Text("late"); });

			// Fresh for a minute.
			app.MapGet("/cached", (HttpContext c) =>
			{
				c.Response.Headers.ETag = "\"v1\"";
				c.Response.Headers.CacheControl = "max-age=60";
				return Results.Text("cached body " + servers.Hits["/cached"]);
			});

			// Stale at once; answers 304 when the client has version v1.
			app.MapGet("/revalidate", (HttpContext c) =>
			{
				c.Response.Headers.ETag = "\"v1\"";
				c.Response.Headers.CacheControl = "max-age=0";
				if (c.Request.Headers.IfNoneMatch == "\"v1\"")
					return Results.StatusCode(304);
				return Results.Text("revalidated body");
			});

			app.MapGet("/setcookie", (HttpContext c) =>
			{
				c.Response.Headers.SetCookie = "a=1; Max-Age=3600; Path=/";
				return Results.Text("set");
			});

			app.MapGet("/cookie", (HttpContext c) => Results.Text(c.Request.Headers.Cookie.ToString()));
		}

		static async Task Compressed(HttpContext c, string encoding, Func<Stream, Stream> encoder)
		{
			var packed = new MemoryStream();
			using (Stream s = encoder(packed))
				s.Write(Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat(Hello, 100))));
			c.Response.Headers.ContentEncoding = encoding;
			c.Response.ContentLength = packed.Length;
			await c.Response.Body.WriteAsync(packed.ToArray());
		}

		static string Md5(string text) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();

		/// <summary>Checks a Digest Authorization header (RFC 2617, qop=auth).</summary>
		static bool DigestValid(string header, string method, string user, string password)
		{
			if (header == null || !header.StartsWith("Digest "))
				return false;
			var p = Regex.Matches(header, "(\\w+)=(?:\"([^\"]*)\"|([^,\\s]*))").ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value);
			if (p.GetValueOrDefault("username") != user || !p.ContainsKey("response"))
				return false;
			string ha1 = Md5(user + ":" + p["realm"] + ":" + password);
			string ha2 = Md5(method + ":" + p["uri"]);
			return p["response"] == Md5(ha1 + ":" + p["nonce"] + ":" + p["nc"] + ":" + p["cnonce"] + ":" + p["qop"] + ":" + ha2);
		}
	}
}
