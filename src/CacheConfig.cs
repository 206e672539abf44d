using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The HTTP client's disk cache of GET responses: one file per URI under &lt;root&gt;/HTTPCache (status line, headers,
/// body) and a library file that keeps each entry's caching headers between runs.
/// </summary>
public static class CacheConfig
{
    private const int LibraryVersion = 2;

    private static Dictionary<Uri, CacheEntry2> library;

    private static object libraryLock = new object();

    private static ulong nextNameIdx = 1;

    private static bool setupDone;

    /// <summary>True when the cache folder could be made.</summary>
    public static bool CacheSupported { get; private set; }

    public static string CacheFolder { get; private set; }

    private static string LibraryPath { get; set; }

    private static Dictionary<Uri, CacheEntry2> Library
    {
        get
        {
            LoadLibrary();
            return library;
        }
    }

    internal static void SetupCacheFolder()
    {
        try
        {
            if (string.IsNullOrEmpty(CacheFolder))
            {
                CacheFolder = Path.Combine(HttpManager.GetRootCacheFolder(), "HTTPCache");
                LibraryPath = Path.Combine(CacheFolder, "Library");
            }
            Directory.CreateDirectory(CacheFolder);
            CacheSupported = true;
        }
        catch
        {
            CacheSupported = false;
            HttpManager.ActiveLogger.Warning("CacheConfig", "Cache folder can't be created, caching disabled");
        }
    }

    internal static void CheckSetup()
    {
        if (setupDone)
            return;

        setupDone = true;
        SetupCacheFolder();
        LoadLibrary();
    }

    internal static ulong GetNameIdx()
    {
        lock (libraryLock)
            return nextNameIdx++;
    }

    /// <summary>Whether the response may be kept: a successful GET that may be stored and can be checked for freshness.</summary>
    internal static bool IsCacheable(Uri uri, RequestFlags method, HttpResponse response)
    {
        if (!CacheSupported || method != RequestFlags.Get || response == null || response.StatusCode != 200)
            return false;

        string cacheControl = response.GetFirstHeader("cache-control");
        if (cacheControl != null && cacheControl.ToLower().Contains("no-store"))
            return false;

        return response.HasHeader("etag") || response.HasHeader("last-modified") || response.HasHeader("expires") ||
               (cacheControl != null && cacheControl.ToLower().Contains("max-age"));
    }

    private static CacheEntry2 GetEntry(Uri uri, bool create)
    {
        lock (libraryLock)
        {
            CacheEntry2 entry;
            if (!Library.TryGetValue(uri, out entry) && create)
                Library.Add(uri, entry = new CacheEntry2(uri));
            return entry;
        }
    }

    /// <summary>Stores a downloaded response with its body.</summary>
    internal static void Store(Uri uri, RequestFlags method, HttpResponse response)
    {
        if (response == null || response.RawData == null)
            return;

        lock (UriLockRegistry.GetOrCreateLock(uri))
            GetEntry(uri, true).StoreResponseWithBody(response);
    }

    /// <summary>Starts storing a streamed response: the body is appended to the returned stream.</summary>
    internal static Stream PrepareStreamedCache(Uri uri, HttpResponse response)
    {
        lock (UriLockRegistry.GetOrCreateLock(uri))
            return GetEntry(uri, true).StoreResponse(response);
    }

    internal static void SetBodyLength(Uri uri, int bodyLength)
    {
        CacheEntry2 entry = GetEntry(uri, false);
        if (entry != null)
            entry.ContentLength = bodyLength;
    }

    /// <summary>True when a fresh copy of the request's URI is on disk.</summary>
    internal static bool IsFresh(HTTPRequest request)
    {
        CacheEntry2 entry = GetEntry(request.CurrentUri, false);
        if (entry == null)
            return false;

        lock (UriLockRegistry.GetOrCreateLock(request.CurrentUri))
            return entry.IsFresh();
    }

    /// <summary>The stored response of the request's URI.</summary>
    internal static HttpResponse ReadResponse(HTTPRequest request)
    {
        CacheEntry2 entry = GetEntry(request.CurrentUri, false);
        if (entry == null)
            return null;

        lock (UriLockRegistry.GetOrCreateLock(request.CurrentUri))
            return entry.ReadResponse(request);
    }

    /// <summary>Adds If-None-Match / If-Modified-Since when a copy is on disk.</summary>
    internal static void AddConditionalHeaders(HTTPRequest request)
    {
        CacheEntry2 entry = GetEntry(request.CurrentUri, false);
        if (entry != null)
            lock (UriLockRegistry.GetOrCreateLock(request.CurrentUri))
                entry.AddConditionalHeaders(request);
    }

    /// <summary>Opens the stored body of the URI (after a 304).</summary>
    internal static Stream OpenBody(Uri uri, out int length)
    {
        length = 0;
        CacheEntry2 entry = GetEntry(uri, false);
        if (entry == null)
            return null;

        lock (UriLockRegistry.GetOrCreateLock(uri))
            return entry.OpenBodyFromEnd(out length);
    }

    /// <summary>Deletes the stored file of the URI, and its entry too when asked.</summary>
    internal static void DeleteEntry(Uri uri, bool removeFromLibrary)
    {
        CacheEntry2 entry = GetEntry(uri, false);
        if (entry == null)
            return;

        lock (UriLockRegistry.GetOrCreateLock(uri))
            entry.DeleteFile();

        if (removeFromLibrary)
        {
            lock (libraryLock)
                Library.Remove(uri);
            UriLockRegistry.RemoveEntry(uri);
        }
    }

    private static void LoadLibrary()
    {
        lock (libraryLock)
        {
            if (library != null)
                return;

            library = new Dictionary<Uri, CacheEntry2>();
            if (!CacheSupported || !File.Exists(LibraryPath))
                return;

            try
            {
                using (FileStream fs = new FileStream(LibraryPath, FileMode.Open))
                using (BinaryReader br = new BinaryReader(fs))
                {
                    int version = br.ReadInt32();
                    int count = br.ReadInt32();
                    for (int i = 0; i < count; ++i)
                    {
                        Uri uri = new Uri(br.ReadString());
                        CacheEntry2 entry = new CacheEntry2(uri, br, version);
                        if (entry.HasCachedFile())
                        {
                            library[uri] = entry;
                            nextNameIdx = Math.Max(nextNameIdx, entry.CacheKey + 1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HttpManager.ActiveLogger.Exception("CacheConfig", "LoadLibrary", ex);
            }
        }
    }

    internal static void SaveLibrary()
    {
        if (library == null || !CacheSupported)
            return;

        lock (libraryLock)
        {
            try
            {
                Directory.CreateDirectory(CacheFolder);
                using (FileStream fs = new FileStream(LibraryPath, FileMode.Create))
                using (BinaryWriter bw = new BinaryWriter(fs))
                {
                    bw.Write(LibraryVersion);
                    bw.Write(library.Count);
                    foreach (KeyValuePair<Uri, CacheEntry2> kvp in library)
                    {
                        bw.Write(kvp.Key.ToString());
                        kvp.Value.WriteEntryWithKey(bw);
                    }
                }
            }
            catch (Exception ex)
            {
                HttpManager.ActiveLogger.Exception("CacheConfig", "SaveLibrary", ex);
            }
        }
    }

    public static int GetCacheEntityCount()
    {
        CheckSetup();
        lock (libraryLock)
            return Library.Count;
    }

    public static ulong GetCacheSize()
    {
        CheckSetup();
        ulong size = 0;
        lock (libraryLock)
            foreach (CacheEntry2 entry in Library.Values)
                if (entry.ContentLength > 0)
                    size += (ulong)entry.ContentLength;
        return size;
    }

    /// <summary>Deletes the entries not used for longer than Elapsed, then the oldest ones while the cache is bigger than Count bytes.</summary>
    public static void Maintain(TimedCount info)
    {
        CheckSetup();

        List<CacheEntry2> entries;
        lock (libraryLock)
            entries = new List<CacheEntry2>(Library.Values);
        entries.Sort();

        DateTime deleteOlderThan = DateTime.UtcNow - info.Elapsed;
        ulong size = GetCacheSize();
        foreach (CacheEntry2 entry in entries)
        {
            if (entry.LastAccessUtc < deleteOlderThan || size > info.Count)
            {
                if (entry.ContentLength > 0)
                    size -= Math.Min(size, (ulong)entry.ContentLength);
                DeleteEntry(entry.SourceUri, true);
            }
        }

        SaveLibrary();
    }
}
