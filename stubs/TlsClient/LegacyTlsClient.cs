// Stand-in for the TLS client classes the HTTP plug-in ships beside BouncyCastle: a DefaultTlsClient that names the
// host (SNI) and hands the server's certificate chain to a verifier, over the Portable.BouncyCastle package.
using System;
using System.Collections;
using System.Collections.Generic;
using Org.BouncyCastle.Asn1.X509;

namespace Org.BouncyCastle.Crypto.Tls
{
	/// <summary>Decides whether the server's certificate chain is accepted for the target URI.</summary>
	public interface ICertificateVerifyer
	{
		bool IsValid(Uri targetUri, X509CertificateStructure[] certs);
	}

	/// <summary>Gives the client certificate when the server asks for one.</summary>
	public interface IClientCredentialsProvider
	{
		TlsCredentials GetClientCredentials(CertificateRequest certificateRequest);
	}

	public class LegacyTlsClient : DefaultTlsClient
	{
		protected readonly Uri TargetUri;
		protected readonly ICertificateVerifyer Verifier;
		protected readonly IClientCredentialsProvider Credentials;
		protected readonly IList<string> HostNames;

		public LegacyTlsClient(Uri targetUri, ICertificateVerifyer verifier, IClientCredentialsProvider credentials, IList<string> hostNames)
		{
			TargetUri = targetUri;
			Verifier = verifier;
			Credentials = credentials;
			HostNames = hostNames;
		}

		public override IDictionary GetClientExtensions()
		{
			IDictionary extensions = TlsExtensionsUtilities.EnsureExtensionsInitialised(base.GetClientExtensions());
			if (HostNames != null && HostNames.Count > 0)
			{
				var names = new ArrayList();
				foreach (string host in HostNames)
					names.Add(new ServerName(NameType.host_name, host));
				TlsExtensionsUtilities.AddServerNameExtension(extensions, new ServerNameList(names));
			}
			return extensions;
		}

		public override TlsAuthentication GetAuthentication() => new Authentication(this);

		sealed class Authentication : TlsAuthentication
		{
			readonly LegacyTlsClient client;

			internal Authentication(LegacyTlsClient client) => this.client = client;

			public void NotifyServerCertificate(Certificate serverCertificate)
			{
				if (client.Verifier != null && !client.Verifier.IsValid(client.TargetUri, serverCertificate.GetCertificateList()))
					throw new TlsFatalAlert(AlertDescription.bad_certificate);
			}

			public TlsCredentials GetClientCredentials(CertificateRequest certificateRequest) =>
				client.Credentials?.GetClientCredentials(certificateRequest);
		}
	}
}
