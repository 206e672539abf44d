using System;
using System.Linq;
using System.Text;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Tls;
using Servers;
using Xunit;

namespace Program.Tests.Http
{
	public class HttpsAndProxyTests : HttpTest
	{
		sealed class RecordingVerifier : ICertificateVerifyer
		{
			public string Subject;

			public bool IsValid(Uri targetUri, X509CertificateStructure[] certs)
			{
				Subject = certs[0].Subject.ToString();
				return true;
			}
		}

		[Fact]
		public void HttpsThroughSslStreamAndThroughBouncyCastleWithVerifier()
		{
			Uri hello = new Uri(Servers.Https, "/hello");
			var verifier = new RecordingVerifier();
			HttpManager.CertificateVerifier = verifier;
			HttpManager.DebugEnabled = true;
			Assert.Equal(HttpEndpoints.Hello, Run(new HTTPRequest(hello, RequestFlags.Get, false, null)).Response.Text);
			Assert.Equal("CN=localhost", verifier.Subject);

			HttpManager.DebugEnabled = false;
			Assert.Equal(HttpEndpoints.Hello, Run(new HTTPRequest(hello)).Response.Text);
			Assert.Equal(2, Servers.Connections.Count);
		}

		[Fact]
		public void PlainProxyGetsAbsoluteUriAndTunnelCarriesProxyAuthorization()
		{
			HttpManager.ProxySettings = new ConnectionConfig(Servers.Proxy.Uri, null, true);
			Assert.Equal(HttpEndpoints.Hello, Get("/hello").Text);
			Assert.Contains("GET " + Url("/hello"), Servers.Proxy.Log);

			string auth = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("pu:pp"));
			Servers.Proxy.RequiredAuthorization = auth;
			HttpManager.ProxySettings = new ConnectionConfig(Servers.Proxy.Uri, new Notice(AuthenticationType.Basic, "pu", "pp"));
			Assert.Equal(HttpEndpoints.Hello, Run(new HTTPRequest(new Uri(Servers.Https, "/hello"))).Response.Text);
			Assert.Contains("CONNECT 127.0.0.1:" + Servers.Https.Port + " auth " + auth, Servers.Proxy.Log);
		}
	}
}
