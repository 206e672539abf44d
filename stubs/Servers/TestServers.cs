// Stand-in servers (not part of the game): one Kestrel host on 127.0.0.1 with an HTTP and an HTTPS endpoint
// (self-signed certificate made at start), plus a small HTTP proxy. Each concern maps its routes in its own file.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Servers
{
	public sealed class TestServers : IDisposable
	{
		readonly WebApplication app;

		public Uri Http { get; private set; }
		public Uri Https { get; private set; }
		public Proxy Proxy { get; private set; }
		public SignalRServer SignalR { get; private set; }

		/// <summary>Hits per path.</summary>
		public readonly ConcurrentDictionary<string, int> Hits = new ConcurrentDictionary<string, int>();

		/// <summary>Request headers seen, per path (the last request's), by name in any case.</summary>
		public readonly ConcurrentDictionary<string, Dictionary<string, string>> Headers = new ConcurrentDictionary<string, Dictionary<string, string>>();

		/// <summary>Distinct TCP connections the HTTP endpoints accepted.</summary>
		public readonly ConcurrentDictionary<string, bool> Connections = new ConcurrentDictionary<string, bool>();

		TestServers(WebApplication app) => this.app = app;

		public static TestServers Start()
		{
			X509Certificate2 certificate = MakeCertificate();
			WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
			builder.Logging.ClearProviders();
			builder.WebHost.ConfigureKestrel(k =>
			{
				k.Listen(IPAddress.Loopback, 0);
				k.Listen(IPAddress.Loopback, 0, o => o.UseHttps(certificate));
			});
			var servers = new TestServers(builder.Build());
			WebApplication app = servers.app;
			app.Use(async (context, next) =>
			{
				string path = context.Request.Path.Value;
				servers.Hits.AddOrUpdate(path, 1, (_, n) => n + 1);
				servers.Headers[path] = context.Request.Headers.ToDictionary(h => h.Key, h => h.Value.ToString(), StringComparer.OrdinalIgnoreCase);
				servers.Connections[context.Connection.Id] = true;
				await next();
			});
			app.UseWebSockets();
			HttpEndpoints.Map(app, servers);
			WebSocketEcho.Map(app);
			EventStream.Map(app);
			Scenes.Map(app);
			SampleBundle.Map(app);
			Gateway.Map(app);
			servers.SignalR = SignalRServer.Map(app);
			app.StartAsync().GetAwaiter().GetResult();

			var addresses = app.Services.GetRequiredService<Microsoft.AspNetCore.Hosting.Server.IServer>().Features.Get<IServerAddressesFeature>().Addresses;
			servers.Http = new Uri(addresses.First(a => a.StartsWith("http:")));
			servers.Https = new Uri(addresses.First(a => a.StartsWith("https:")));
			servers.Proxy = new Proxy(servers);
			return servers;
		}

		static X509Certificate2 MakeCertificate()
		{
			using RSA rsa = RSA.Create(2048);
			var request = new CertificateRequest("CN=localhost", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
			var names = new SubjectAlternativeNameBuilder();
			names.AddDnsName("localhost");
			names.AddIpAddress(IPAddress.Loopback);
			request.CertificateExtensions.Add(names.Build());
			using X509Certificate2 cert = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(30));
			return X509CertificateLoader.LoadPkcs12(cert.Export(X509ContentType.Pkcs12), null);
		}

		public void Dispose()
		{
			Proxy?.Dispose();
			app.StopAsync().GetAwaiter().GetResult();
			((IDisposable)app).Dispose();
		}
	}
}
