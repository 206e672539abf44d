using System;
using System.IO;
using System.Collections.Generic;

internal class CacheEntry2 : IComparable<CacheEntry2>
{
    #region Public Properties

    /// <summary>
    /// Uri of the cached entity.
    /// </summary>
    internal Uri SourceUri { get; set; }

    /// <summary>
    /// Date when the cache entity is stored or refreshed.
    /// </summary>
    internal DateTime LastAccessUtc { get; set; }

    /// <summary>
    /// Size of the body in the cache.
    /// </summary>
    internal int ContentLength { get; set; }

    /// <summary>
    /// Identification.
    /// </summary>
    internal ulong CacheKey { get; set; }

    #endregion

    #region Cache Control Header Properties

    /// <summary>
    /// The ETag HTTP Header.
    /// </summary>
    private string ETag { get; set; }

    /// <summary>
    /// The Expires HTTP Header.
    /// </summary>
    private DateTime Expires { get; set; }

    /// <summary>
    /// The LastModified HTTP Header.
    /// </summary>
    private string LastModified { get; set; }

    /// <summary>
    /// The Age HTTP header.
    /// </summary>
    private long Age { get; set; }

    /// <summary>
    /// The value of the MaxAge in seconds. -1 if no max-age information sent by the server.
    /// </summary>
    private long MaxAge { get; set; }

    /// <summary>
    /// The Date HTTP header.
    /// </summary>
    private DateTime Date { get; set; }

    /// <summary>
    /// True if the cache entity must be revalidated on every usage.
    /// </summary>
    private bool MustRevalidate { get; set; }

    /// <summary>
    /// The date when this information is refreshed.
    /// </summary>
    private DateTime LastCacheControlRefresh { get; set; }

    #endregion

    #region Fields

    /// <summary>
    /// Path of the cache file, built on first use.
    /// </summary>
    private string ExtractedFilePath { get; set; }

    #endregion

    #region Constructors

    internal CacheEntry2(Uri uri)
        : this(uri, DateTime.UtcNow, -1)
    {
    }

    internal CacheEntry2(Uri uri, DateTime serverDate, int bodyLength)
    {
        this.SourceUri = uri;
        this.LastAccessUtc = serverDate;
        this.ContentLength = bodyLength;

        MaxAge = -1;

        CacheKey = CacheConfig.GetNameIdx();
    }

    /// <summary>
    /// Used when reading in all cache info from disk.
    /// </summary>
    internal CacheEntry2(Uri uri, BinaryReader stream, int version)
    {
        this.SourceUri = uri;
        this.LastAccessUtc = DateTime.FromBinary(stream.ReadInt64());
        this.ContentLength = stream.ReadInt32();

        switch (version)
        {
            case 2:
                this.CacheKey = stream.ReadUInt64();
                goto case 1;
            case 1:
                this.ETag = stream.ReadString();
                this.LastModified = stream.ReadString();
                this.Expires = DateTime.FromBinary(stream.ReadInt64());
                this.Age = stream.ReadInt64();
                this.MaxAge = stream.ReadInt64();
                this.Date = DateTime.FromBinary(stream.ReadInt64());
                this.MustRevalidate = stream.ReadBoolean();
                this.LastCacheControlRefresh = DateTime.FromBinary(stream.ReadInt64());
                break;
        }
    }

    #endregion

    #region Public Functions

    /// <summary>
    /// Checks if the cached file exists.
    /// </summary>
    internal bool HasCachedFile()
    {
        if (!CacheConfig.CacheSupported)
            return false;

        return File.Exists(GetPath());
    }

    /// <summary>
    /// Checks if the cached content of the uri is still valid.
    /// </summary>
    internal bool IsFresh()
    {
        if (!HasCachedFile())
            return false;

        // Must-Revalidate forces us to revalidate every time. :(
        if (MustRevalidate)
            return false;

        if (MaxAge != -1)
        {
            long currentAge = Math.Max(0, (long)(LastCacheControlRefresh - Date).TotalSeconds);
            long maxAge = Math.Max(currentAge, Age);
            long secondsSpentSinceTheLastRefresh = (long)(DateTime.UtcNow - Date).TotalSeconds;
            long freshness_lifetime = maxAge + secondsSpentSinceTheLastRefresh;

            return freshness_lifetime < MaxAge;
        }
        else
            return Expires > DateTime.UtcNow;
    }

    /// <summary>
    /// Reconstruct the response object with the previously cached values.
    /// </summary>
    internal HttpResponse ReadResponse(HTTPRequest request)
    {
        if (!CacheConfig.CacheSupported)
            return null;

        string path = GetPath();

        if (!File.Exists(path))
            return null;

        LastAccessUtc = DateTime.UtcNow;

        using (FileStream fs = new FileStream(path, FileMode.Open))
        {
            HttpResponse result = new HttpResponse(request, fs, request.UseStreaming, true);

            result.ReadStatusLine(ContentLength, true);

            return result;
        }
    }

    /// <summary>
    /// Add extra conditional header if needed by the cache.
    /// </summary>
    /// <param name="request">The request we want to send.</param>
    internal void AddConditionalHeaders(HTTPRequest request)
    {
        if (!HasCachedFile())
            return;

        if (!string.IsNullOrEmpty(ETag))
            request.AddHeader("If-None-Match", ETag);

        if (!string.IsNullOrEmpty(LastModified))
            request.AddHeader("If-Modified-Since", LastModified);
    }

    /// <summary>
    /// Deletes the response's body from the cache.
    /// </summary>
    internal void DeleteFile()
    {
        if (!CacheConfig.CacheSupported)
            return;

        string path = GetPath();
        try
        {
            File.Delete(path);
        }
        catch
        { }
        finally
        {
            Reset();
        }
    }

    /// <summary>
    /// Gets the response stream of a previously cached response's body.
    /// </summary>
    /// <param name="length">Length of the content.</param>
    internal Stream OpenBodyFromEnd(out int length)
    {
        if (!HasCachedFile())
        {
            length = 0;
            return null;
        }

        length = ContentLength;
        LastAccessUtc = DateTime.UtcNow;

        FileStream fs = new FileStream(GetPath(), FileMode.Open);

        fs.Seek(-length, SeekOrigin.End);

        return fs;
    }

    /// <summary>
    /// Store the response to the cache.
    /// </summary>
    internal Stream StoreResponse(HttpResponse response)
    {
        if (!CacheConfig.CacheSupported)
            return null;

        LastAccessUtc = DateTime.UtcNow;

        string path = GetPath();

        // Sanity check: if we already has a file and rewriting it
        if (File.Exists(path))
            DeleteFile();

        if (path.Length > HttpManager.MaxRedirects)
            return null;

        using (FileStream fs = new FileStream(path, FileMode.Create))
        {
            TextExtensions.WriteFormattedLine(fs, "HTTP/1.1 {0} {1}", new object[] { response.StatusCode, response.ReasonPhrase });

            foreach (var kvp in response.Headers)
                for (int i = 0; i < kvp.Value.Count; ++i)
                    TextExtensions.WriteFormattedLine(fs, "{0}: {1}", new object[] { kvp.Key, kvp.Value[i] });

            TextExtensions.WriteNewLine(fs);
        }

        if (response.Uncompressed && !response.Headers.ContainsKey("content-length"))
            response.Headers.Add("content-length", new List<string>(1) { ContentLength.ToString() });

        SaveResponseHeaderTo(response);

        return new FileStream(GetPath(), FileMode.Append);
    }

    /// <summary>
    /// Store the response to the cache with its body.
    /// </summary>
    internal void StoreResponseWithBody(HttpResponse response)
    {
        if (!CacheConfig.CacheSupported)
            return;

        string path = GetPath();

        if (path.Length > HttpManager.MaxRedirects)
            return;

        // Sanity check: if we already has a file and rewriting it
        if (File.Exists(path))
            DeleteFile();

        using (FileStream fs = new FileStream(path, FileMode.Create))
        {
            TextExtensions.WriteFormattedLine(fs, "HTTP/1.1 {0} {1}", new object[] { response.StatusCode, response.ReasonPhrase });

            foreach (var kvp in response.Headers)
                for (int i = 0; i < kvp.Value.Count; ++i)
                    TextExtensions.WriteFormattedLine(fs, "{0}: {1}", new object[] { kvp.Key, kvp.Value[i] });

            TextExtensions.WriteNewLine(fs);

            fs.Write(response.RawData, 0, response.RawData.Length);
        }

        ContentLength = response.RawData.Length;
        LastAccessUtc = DateTime.UtcNow;

        SaveResponseHeaderTo(response);
    }

    /// <summary>
    /// Save cache headers from a HTTP response.
    /// </summary>
    private void SaveResponseHeaderTo(HttpResponse response)
    {
        ETag = TextExtensions.NullToEmpty(response.GetFirstHeader("ETag"));
        Expires = TextExtensions.ParseDateOrDefault(response.GetFirstHeader("Expires"), DateTime.FromBinary(0));
        LastModified = TextExtensions.NullToEmpty(response.GetFirstHeader("Last-Modified"));
        Age = TextExtensions.ParseLongOrDefault(response.GetFirstHeader("Age"), 0);
        Date = TextExtensions.ParseDateOrDefault(response.GetFirstHeader("Date"), DateTime.FromBinary(0));

        string cacheControl = response.GetFirstHeader("cache-control");
        if (!string.IsNullOrEmpty(cacheControl))
        {
            string[] keyValues = TextExtensions.FindParameterPair(cacheControl, "Max-Age");
            double seconds;
            if (keyValues != null && double.TryParse(keyValues[1], out seconds))
                MaxAge = (int)seconds;

            MustRevalidate = cacheControl.ToLower().Contains("must-revalidate");
        }

        LastCacheControlRefresh = DateTime.UtcNow;
    }

    /// <summary>
    /// Store this descriptor to stream.
    /// </summary>
    internal void WriteEntryWithKey(System.IO.BinaryWriter stream)
    {
        stream.Write(LastAccessUtc.ToBinary());
        stream.Write(ContentLength);
        stream.Write(CacheKey);
        stream.Write(ETag);
        stream.Write(LastModified);
        stream.Write(Expires.ToBinary());
        stream.Write(Age);
        stream.Write(MaxAge);
        stream.Write(Date.ToBinary());
        stream.Write(MustRevalidate);
        stream.Write(LastCacheControlRefresh.ToBinary());
    }

    public int CompareTo(CacheEntry2 other)
    {
        // Lesser first
        return this.LastAccessUtc.CompareTo(other.LastAccessUtc);
    }

    /// <summary>
    /// Clear all stored values.
    /// </summary>
    private void Reset()
    {
        ContentLength = -1;
        ETag = string.Empty;
        Expires = DateTime.FromBinary(0);
        LastModified = string.Empty;
        Age = 0;
        MaxAge = -1;
        Date = DateTime.FromBinary(0);
        MustRevalidate = false;
        LastCacheControlRefresh = DateTime.FromBinary(0);
    }

    #endregion

    #region Private Methods

    private string GetPath()
    {
        if (ExtractedFilePath != null)
            return ExtractedFilePath;

        return ExtractedFilePath = System.IO.Path.Combine(CacheConfig.CacheFolder, CacheKey.ToString("X"));
    }

    #endregion
}
