using System;
using System.Globalization;
using System.IO;

/// <summary>
/// One HTTP cookie (RFC 6265) as the CookieJar keeps it: parsed from a Set-Cookie header, sent back in the Cookie
/// header and saved to the jar's file.
/// </summary>
public sealed class Cookie : IComparable<Cookie>, IEquatable<Cookie>
{
    private const int Version = 1;

    public string Name { get; private set; }

    public string Value { get; private set; }

    /// <summary>When the cookie was first stored.</summary>
    public DateTime Date { get; internal set; }

    /// <summary>When the cookie was last used.</summary>
    public DateTime LastAccess { get; set; }

    public DateTime Expires { get; private set; }

    /// <summary>Lifetime in seconds from Date; -1 when the server sent no Max-Age.</summary>
    public long MaxAge { get; private set; }

    /// <summary>True when the cookie has neither Expires nor Max-Age: it lives until the program ends.</summary>
    public bool IsSession { get; private set; }

    public string Domain { get; private set; }

    public string Path { get; private set; }

    public bool IsSecure { get; private set; }

    public bool IsHttpOnly { get; private set; }

    public Cookie(string name, string value, string path, string domain)
    {
        Name = name;
        Value = value;
        Path = path;
        Domain = domain;
        MaxAge = -1;
        IsSession = true;
        Date = LastAccess = DateTime.UtcNow;
    }

    internal Cookie()
    {
        MaxAge = -1;
        IsSession = true;
        Date = LastAccess = DateTime.UtcNow;
    }

    public bool WillExpireInTheFuture()
    {
        if (IsSession)
            return true;

        return MaxAge != -1 ? Date.AddSeconds(MaxAge) > DateTime.UtcNow : Expires > DateTime.UtcNow;
    }

    /// <summary>About how many bytes the cookie takes.</summary>
    public uint GuessSize()
    {
        return (uint)(((Name ?? "").Length + (Value ?? "").Length + (Domain ?? "").Length + (Path ?? "").Length) * sizeof(char) + sizeof(long) * 4 + sizeof(bool) * 3);
    }

    /// <summary>Parses a Set-Cookie header value; the request's URI gives the default domain. Null when it has no name.</summary>
    public static Cookie Parse(string header, Uri defaultDomain)
    {
        Cookie cookie = new Cookie();
        try
        {
            string[] parts = header.Split(';');
            int eq = parts[0].IndexOf('=');
            if (eq <= 0)
                return null;

            cookie.Name = parts[0].Substring(0, eq).Trim();
            cookie.Value = parts[0].Substring(eq + 1).Trim().Trim('"');
            cookie.Domain = defaultDomain.Host;
            cookie.Path = "/";

            for (int i = 1; i < parts.Length; i++)
            {
                string attr = parts[i];
                int idx = attr.IndexOf('=');
                string key = (idx < 0 ? attr : attr.Substring(0, idx)).Trim().ToLowerInvariant();
                string val = idx < 0 ? string.Empty : attr.Substring(idx + 1).Trim();

                switch (key)
                {
                    case "expires":
                        DateTime expires;
                        if (DateTime.TryParse(val, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out expires))
                        {
                            cookie.Expires = expires;
                            cookie.IsSession = false;
                        }
                        break;
                    case "max-age":
                        long maxAge;
                        if (long.TryParse(val, out maxAge))
                        {
                            cookie.MaxAge = Math.Max(0, maxAge);
                            cookie.IsSession = false;
                        }
                        break;
                    case "domain":
                        if (!string.IsNullOrEmpty(val))
                            cookie.Domain = val.StartsWith(".") ? val.Substring(1) : val;
                        break;
                    case "path":
                        if (val.StartsWith("/"))
                            cookie.Path = val;
                        break;
                    case "secure":
                        cookie.IsSecure = true;
                        break;
                    case "httponly":
                        cookie.IsHttpOnly = true;
                        break;
                }
            }
        }
        catch
        {
            return null;
        }

        return cookie;
    }

    internal void SaveTo(BinaryWriter stream)
    {
        stream.Write(Version);
        stream.Write(Name ?? string.Empty);
        stream.Write(Value ?? string.Empty);
        stream.Write(Date.ToBinary());
        stream.Write(LastAccess.ToBinary());
        stream.Write(Expires.ToBinary());
        stream.Write(MaxAge);
        stream.Write(IsSession);
        stream.Write(Domain ?? string.Empty);
        stream.Write(Path ?? "/");
        stream.Write(IsSecure);
        stream.Write(IsHttpOnly);
    }

    internal void LoadFrom(BinaryReader stream)
    {
        stream.ReadInt32();
        Name = stream.ReadString();
        Value = stream.ReadString();
        Date = DateTime.FromBinary(stream.ReadInt64());
        LastAccess = DateTime.FromBinary(stream.ReadInt64());
        Expires = DateTime.FromBinary(stream.ReadInt64());
        MaxAge = stream.ReadInt64();
        IsSession = stream.ReadBoolean();
        Domain = stream.ReadString();
        Path = stream.ReadString();
        IsSecure = stream.ReadBoolean();
        IsHttpOnly = stream.ReadBoolean();
    }

    public override string ToString()
    {
        return Name + "=" + Value;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as Cookie);
    }

    public bool Equals(Cookie cookie)
    {
        if (cookie == null)
            return false;

        return string.Equals(Name, cookie.Name, StringComparison.Ordinal) &&
               string.Equals(Domain, cookie.Domain, StringComparison.OrdinalIgnoreCase) &&
               string.Equals(Path, cookie.Path, StringComparison.Ordinal);
    }

    public override int GetHashCode()
    {
        return ToString().GetHashCode();
    }

    public int CompareTo(Cookie other)
    {
        return LastAccess.CompareTo(other.LastAccess);
    }
}
