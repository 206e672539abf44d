/*
 * Keeps one process-wide, lock-guarded list of cookies that is read lazily from a binary file
 * under the root cache folder and written back to it. StoreResponseCookies takes set-cookie
 * headers from responses and merges them into the list, while GetCookies picks the entries whose
 * domain and path suit a request URI. Each public method calls LoadCookies first, and LoadCookies
 * reads the file at most once. PruneCookies drops stale entries and trims the list by size, and
 * SaveCookies writes a version, then a count, then each non-session cookie.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

public static class CookieJar
{
	/// <summary>
	/// Written as the file header; LoadCookies reads it back without checking it.
	/// </summary>
	private const int Version = 1;

	private static List<Cookie> Cookies = new List<Cookie>();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static string cookieFolder;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static string libraryPath;

	private static bool isSavingSupported;

	private static bool isSupportChecked;

	private static bool loaded;

	/// <summary>
	/// C# locks are re-entrant, so nested calls such as GetCookies into LoadCookies into
	/// InitializePaths do not deadlock on the same thread.
	/// </summary>
	private static object syncRoot = new object();

	/// <summary>
	/// Gets whether saving and loading cookies is possible. This
	/// will return false if the root cache folder can't be accessed.
	/// </summary>
	public static bool CookiesEnabled
	{
		get
		{
			if (!isSupportChecked)
			{
				try
				{
					string rootFolder = HttpManager.GetRootCacheFolder();
					// Only whether these calls throw matters here; the result of File.Exists is
					// discarded.
					File.Exists(rootFolder);
					isSavingSupported = true;
				}
				catch
				{
					isSavingSupported = false;
					HttpManager.ActiveLogger.Information("CookieJar", "Cookie saving and loading disabled!");
				}
				finally
				{
					isSupportChecked = true;
				}
			}
			return isSavingSupported;
		}
	}

	private static string CookieFolder
	{
		get
		{
			return cookieFolder;
		}
		set
		{
			cookieFolder = value;
		}
	}

	private static string LibraryPath
	{
		get
		{
			return libraryPath;
		}
		set
		{
			libraryPath = value;
		}
	}

	internal static void InitializePaths()
	{
		if (!CookiesEnabled)
		{
			return;
		}
		try
		{
			// If this throws, the paths stay null, and the later file calls fail inside their own
			// catch blocks.
			if (string.IsNullOrEmpty(CookieFolder) || string.IsNullOrEmpty(LibraryPath))
			{
				CookieFolder = Path.Combine(HttpManager.GetRootCacheFolder(), "Cookies");
				LibraryPath = Path.Combine(CookieFolder, "Library");
			}
		}
		catch
		{
		}
	}

	internal static void StoreResponseCookies(HttpResponse response)
	{
		if (response == null)
		{
			return;
		}
		lock (syncRoot)
		{
			try
			{
				// Pruning first means Find searches only entries that are still live.
				PruneCookies();
				List<Cookie> newCookies = new List<Cookie>();
				List<string> list = response.GetHeaderList("set-cookie");
				// When the response has no set-cookie header, response.Cookies is left untouched.
				if (list == null)
				{
					return;
				}
				foreach (string item in list)
				{
					try
					{
						Cookie cookie = Cookie.Parse(item, response.requestContext.CurrentUri);
						if (cookie == null)
						{
							continue;
						}
						int index;
						Cookie oldCookie = Find(cookie, out index);
						// A cookie with an empty value or a past expiry acts as a deletion of its
						// stored match.
						if (!string.IsNullOrEmpty(cookie.Value) && cookie.WillExpireInTheFuture())
						{
							if (oldCookie == null)
							{
								Cookies.Add(cookie);
								newCookies.Add(cookie);
							}
							else
							{
								// The first stored Date is kept, so ClearCookiesOlderThan measures
								// age from the first time the cookie was stored.
								cookie.Date = oldCookie.Date;
								Cookies[index] = cookie;
								newCookies.Add(cookie);
							}
						}
						else if (index != -1)
						{
							Cookies.RemoveAt(index);
						}
					}
					catch
					{
					}
				}
				// Holds only the cookies added or replaced in this call, not the deleted ones.
				response.Cookies = newCookies;
			}
			catch
			{
			}
		}
	}

	internal static void PruneCookies()
	{
		lock (syncRoot)
		{
			try
			{
				uint size = 0u;
				TimeSpan timeSpan = TimeSpan.FromDays(7.0);
				int i = 0;
				while (i < Cookies.Count)
				{
					Cookie cookie = Cookies[i];
					// For example, a cookie last accessed 8 days ago is past the 7-day window and
					// is removed.
					if (!cookie.WillExpireInTheFuture() || cookie.LastAccess + timeSpan < DateTime.UtcNow)
					{
						Cookies.RemoveAt(i);
						continue;
					}
					if (!cookie.IsSession)
					{
						// Session cookies are never saved, so they add nothing to the size.
						size += cookie.GuessSize();
					}
					i++;
				}
				if (size > HttpManager.CacheSize)
				{
					Cookies.Sort();
					// After sorting, entries are removed from the front until the persistent size
					// is within HttpManager.CacheSize or the list is empty.
					while (size > HttpManager.CacheSize && Cookies.Count > 0)
					{
						Cookie oldest = Cookies[0];
						Cookies.RemoveAt(0);
						size -= oldest.IsSession ? 0u : oldest.GuessSize();
					}
				}
			}
			catch
			{
			}
		}
	}

	internal static void SaveCookies()
	{
		if (!CookiesEnabled)
		{
			return;
		}
		lock (syncRoot)
		{
			try
			{
				PruneCookies();
				if (!Directory.Exists(CookieFolder))
				{
					Directory.CreateDirectory(CookieFolder);
				}
				using FileStream output = new FileStream(LibraryPath, FileMode.Create);
				using BinaryWriter binaryWriter = new BinaryWriter(output);
				binaryWriter.Write(Version);
				// The count is written before the entries because the reader needs it to know how
				// many records follow.
				int num = 0;
				foreach (Cookie item in Cookies)
				{
					if (!item.IsSession)
					{
						num++;
					}
				}
				binaryWriter.Write(num);
				foreach (Cookie item2 in Cookies)
				{
					if (!item2.IsSession)
					{
						item2.SaveTo(binaryWriter);
					}
				}
			}
			catch
			{
			}
		}
	}

	internal static void LoadCookies()
	{
		if (!CookiesEnabled)
		{
			return;
		}
		lock (syncRoot)
		{
			if (loaded)
			{
				return;
			}
			InitializePaths();
			try
			{
				Cookies.Clear();
				if (!Directory.Exists(CookieFolder))
				{
					Directory.CreateDirectory(CookieFolder);
				}
				if (!File.Exists(LibraryPath))
				{
					return;
				}
				using FileStream input = new FileStream(LibraryPath, FileMode.Open);
				using BinaryReader binaryReader = new BinaryReader(input);
				// The version is read only to skip past it.
				binaryReader.ReadInt32();
				int num = binaryReader.ReadInt32();
				for (int i = 0; i < num; i++)
				{
					Cookie cookie = new Cookie();
					cookie.LoadFrom(binaryReader);
					// Expired records are still read fully, which keeps the stream aligned for the
					// next record.
					if (cookie.WillExpireInTheFuture())
					{
						Cookies.Add(cookie);
					}
				}
			}
			catch
			{
				// Any failure discards a partial load; loaded is still set, so the file is not
				// read again.
				Cookies.Clear();
			}
			finally
			{
				loaded = true;
			}
		}
	}

	public static List<Cookie> GetCookies(Uri uri)
	{
		lock (syncRoot)
		{
			LoadCookies();
			// Callers get null rather than an empty list when no cookie matches.
			List<Cookie> list = null;
			for (int i = 0; i < Cookies.Count; i++)
			{
				Cookie cookie = Cookies[i];
				// The path test is a plain prefix check, so the cookie path "/app" also matches
				// "/apple".
				if (cookie.WillExpireInTheFuture() && IsDomainMatch(uri.Host, cookie.Domain) && uri.AbsolutePath.StartsWith(cookie.Path))
				{
					if (list == null)
					{
						list = new List<Cookie>();
					}
					list.Add(cookie);
				}
			}
			return list;
		}
	}

	public static void StoreCookie(Uri uri, Cookie cookie)
	{
		lock (syncRoot)
		{
			LoadCookies();
			// Path and domain come from the uri, not from the passed cookie.
			Cookie newCookie = new Cookie(cookie.Name, cookie.Value, uri.AbsolutePath, uri.Host);
			Find(newCookie, out var index);
			if (index >= 0)
			{
				Cookies[index] = newCookie;
			}
			else
			{
				Cookies.Add(newCookie);
			}
		}
	}

	public static List<Cookie> AllCookies()
	{
		lock (syncRoot)
		{
			LoadCookies();
			return new List<Cookie>(Cookies);
		}
	}

	public static void ClearCookies()
	{
		lock (syncRoot)
		{
			LoadCookies();
			Cookies.Clear();
		}
	}

	public static void ClearCookiesOlderThan(TimeSpan olderThan)
	{
		lock (syncRoot)
		{
			LoadCookies();
			int i = 0;
			while (i < Cookies.Count)
			{
				Cookie cookie = Cookies[i];
				if (!cookie.WillExpireInTheFuture() || cookie.Date + olderThan < DateTime.UtcNow)
				{
					Cookies.RemoveAt(i);
				}
				else
				{
					i++;
				}
			}
		}
	}

	public static void ClearCookiesByDomain(string domain)
	{
		lock (syncRoot)
		{
			LoadCookies();
			int i = 0;
			while (i < Cookies.Count)
			{
				Cookie cookie = Cookies[i];
				// This is a substring test, so "example.com" also removes "sub.example.com".
				if (!cookie.WillExpireInTheFuture() || cookie.Domain.IndexOf(domain) != -1)
				{
					Cookies.RemoveAt(i);
				}
				else
				{
					i++;
				}
			}
		}
	}

	public static void RemoveCookie(Uri uri, string name)
	{
		lock (syncRoot)
		{
			LoadCookies();
			int i = 0;
			while (i < Cookies.Count)
			{
				Cookie cookie = Cookies[i];
				// The name is compared without regard to case, and the path is ignored.
				if (!cookie.Name.Equals(name, StringComparison.OrdinalIgnoreCase) || !IsDomainMatch(uri.Host, cookie.Domain))
				{
					i++;
				}
				else
				{
					Cookies.RemoveAt(i);
				}
			}
		}
	}

	private static bool IsDomainMatch(string host, string domain)
	{
		if (string.IsNullOrEmpty(host) || string.IsNullOrEmpty(domain))
		{
			return false;
		}
		string bare = domain.StartsWith(".") ? domain.Substring(1) : domain;
		if (bare.Length == 0)
		{
			return false;
		}
		if (string.Equals(host, bare, StringComparison.OrdinalIgnoreCase))
		{
			return true;
		}
		return host.EndsWith("." + bare, StringComparison.OrdinalIgnoreCase);
	}

	private static Cookie Find(Cookie cookie, out int index)
	{
		for (int i = 0; i < Cookies.Count; i++)
		{
			Cookie stored = Cookies[i];
			// Matching uses Cookie.Equals, and the first match wins.
			if (stored.Equals(cookie))
			{
				index = i;
				return stored;
			}
		}
		index = -1;
		return null;
	}
}
