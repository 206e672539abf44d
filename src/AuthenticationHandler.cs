using System;
using System.Collections.Generic;

/// <summary>
/// The server's authentication challenge for one host (WWW-Authenticate or Proxy-Authenticate, RFC 2617) and the
/// Authorization value that answers it: Basic, or Digest with MD5 / MD5-sess and qop auth / auth-int.
/// </summary>
public sealed class AuthenticationHandler
{
    public Uri Uri { get; private set; }

    public AuthenticationType Type { get; private set; }

    public string Realm { get; private set; }

    /// <summary>True when the server said the last nonce was stale: send again with the new one.</summary>
    public bool IsStale { get; private set; }

    private string Nonce { get; set; }

    private string Opaque { get; set; }

    private string Algorithm { get; set; }

    private List<string> ProtectedUris { get; set; }

    private string QualityOfProtections { get; set; }

    private int NonceCount { get; set; }

    internal AuthenticationHandler(Uri uri)
    {
        Uri = uri;
        Algorithm = "md5";
    }

    /// <summary>Reads a challenge such as: Digest realm="r", nonce="n", qop="auth".</summary>
    public void ParseChallenge(string challenge)
    {
        EntryListParser parser = new EntryListParser(challenge);
        if (parser.Pairs.Count == 0)
            return;

        string scheme = parser.Pairs[0].Name;
        Type = scheme == "digest" ? AuthenticationType.Digest : scheme == "basic" ? AuthenticationType.Basic : AuthenticationType.Unknown;
        IsStale = false;

        for (int i = 1; i < parser.Pairs.Count; i++)
        {
            NameValuePair pair = parser.Pairs[i];
            switch (pair.Name)
            {
                case "realm": Realm = pair.Value; break;
                case "nonce":
                    if (Nonce != pair.Value)
                        NonceCount = 0;
                    Nonce = pair.Value;
                    break;
                case "opaque": Opaque = pair.Value; break;
                case "algorithm": Algorithm = (pair.Value ?? "md5").ToLower(); break;
                case "qop": QualityOfProtections = pair.Value; break;
                case "stale": IsStale = string.Equals(pair.Value, "true", StringComparison.OrdinalIgnoreCase); break;
                case "domain":
                    if (string.IsNullOrEmpty(pair.Value))
                        break;
                    ProtectedUris = new List<string>();
                    foreach (string domain in pair.Value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                        ProtectedUris.Add(domain);
                    break;
            }
        }
    }

    /// <summary>True when the challenge covers this uri (no domain list covers every uri of the host).</summary>
    public bool Covers(Uri uri)
    {
        if (ProtectedUris == null)
            return true;

        string path = uri.AbsolutePath;
        foreach (string domain in ProtectedUris)
        {
            Uri protectedUri;
            if (Uri.TryCreate(domain, UriKind.Absolute, out protectedUri) ? uri.AbsoluteUri.StartsWith(protectedUri.AbsoluteUri, StringComparison.Ordinal) : path.StartsWith(domain, StringComparison.Ordinal))
                return true;
        }
        return false;
    }

    /// <summary>The Authorization header value for the request with these credentials.</summary>
    public string GetAuthorizationHeader(HTTPRequest request, Notice credentials)
    {
        switch (Type)
        {
            case AuthenticationType.Basic:
                return "Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(credentials.Title + ":" + credentials.Detail));

            case AuthenticationType.Digest:
                NonceCount++;

                string uri = request.CurrentUri.GetComponents(UriComponents.PathAndQuery, UriFormat.UriEscaped);
                string cnonce = Guid.NewGuid().ToString("N").Substring(0, 16);
                string nc = NonceCount.ToString("x8");

                string ha1 = TextExtensions.ComputeMd5Hash(credentials.Title + ":" + Realm + ":" + credentials.Detail);
                if (Algorithm == "md5-sess")
                    ha1 = TextExtensions.ComputeMd5Hash(ha1 + ":" + Nonce + ":" + cnonce);

                string qop = null;
                if (!string.IsNullOrEmpty(QualityOfProtections))
                {
                    List<string> qops = new List<string>(QualityOfProtections.Replace(" ", string.Empty).Split(','));
                    qop = qops.Contains("auth") ? "auth" : qops.Contains("auth-int") ? "auth-int" : null;
                }

                string ha2 = request.Method.ToString().ToUpper() + ":" + uri;
                if (qop == "auth-int")
                    ha2 += ":" + TextExtensions.ComputeMd5Hash(request.RawBody ?? new byte[0]);
                ha2 = TextExtensions.ComputeMd5Hash(ha2);

                string response = qop == null
                    ? TextExtensions.ComputeMd5Hash(ha1 + ":" + Nonce + ":" + ha2)
                    : TextExtensions.ComputeMd5Hash(ha1 + ":" + Nonce + ":" + nc + ":" + cnonce + ":" + qop + ":" + ha2);

                string result = string.Format("Digest username=\"{0}\", realm=\"{1}\", nonce=\"{2}\", uri=\"{3}\", cnonce=\"{4}\", response=\"{5}\"",
                                              credentials.Title, Realm, Nonce, uri, cnonce, response);
                if (qop != null)
                    result += ", qop=" + qop + ", nc=" + nc;
                if (!string.IsNullOrEmpty(Opaque))
                    result += ", opaque=\"" + Opaque + "\"";
                return result;
        }

        return null;
    }
}

/// <summary>The authentication challenges met so far, one per host.</summary>
public static class AuthenticationHandlerRegistry
{
    private static Dictionary<string, AuthenticationHandler> Handlers = new Dictionary<string, AuthenticationHandler>();

    private static object Locker = new object();

    /// <summary>The handler of the uri's host, or null when the host never asked for authentication.</summary>
    public static AuthenticationHandler Find(Uri uri)
    {
        lock (Locker)
        {
            AuthenticationHandler handler;
            return Handlers.TryGetValue(uri.Authority, out handler) ? handler : null;
        }
    }

    /// <summary>The handler of the uri's host, created when missing.</summary>
    public static AuthenticationHandler GetOrAdd(Uri uri)
    {
        lock (Locker)
        {
            AuthenticationHandler handler;
            if (!Handlers.TryGetValue(uri.Authority, out handler))
                Handlers.Add(uri.Authority, handler = new AuthenticationHandler(uri));
            return handler;
        }
    }

    /// <summary>The strongest challenge the server offers: Digest before Basic.</summary>
    public static string SelectChallenge(List<string> challenges)
    {
        if (challenges == null || challenges.Count == 0)
            return null;

        foreach (string challenge in challenges)
            if (challenge.TrimStart().StartsWith("digest", StringComparison.OrdinalIgnoreCase))
                return challenge;
        foreach (string challenge in challenges)
            if (challenge.TrimStart().StartsWith("basic", StringComparison.OrdinalIgnoreCase))
                return challenge;
        return challenges[0];
    }
}
