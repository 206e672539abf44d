/*
 * Holds settings for a connection to an address: a Notice handler and flags for keep-alive,
 * caching and redirects. Every shorter constructor chains down to the five-argument one, which
 * assigns all five properties.
 */
using System;

public sealed class ConnectionConfig
{
	public Notice Handler
	{
		get;
		set;
	}

	public bool KeepAlive
	{
		get;
		set;
	}

	public bool UseCache
	{
		get;
		set;
	}

	public bool AllowRedirect
	{
		get;
		set;
	}

	public Uri Address
	{
		get;
		set;
	}

	/// <summary>
	/// Omitted arguments default to a null handler, keep-alive off, caching on and redirects
	/// allowed; the parameterless form also leaves Address null.
	/// </summary>
	public ConnectionConfig(Uri address) : this(address, null, false)
	{
	}

	public ConnectionConfig(Uri address, Notice handler, bool keepAlive) : this(address, handler, keepAlive, true)
	{
	}

	public ConnectionConfig(Uri address, Notice handler) : this(address, handler, false)
	{
	}

	public ConnectionConfig() : this(null, null, false)
	{
	}

	public ConnectionConfig(Uri address, Notice handler, bool keepAlive, bool useCache) : this(address, handler, keepAlive, useCache, true)
	{
	}

	public ConnectionConfig(Uri address, Notice handler, bool keepAlive, bool useCache, bool allowRedirect)
	{
		this.Address = address;
		this.Handler = handler;
		this.KeepAlive = keepAlive;
		this.UseCache = useCache;
		this.AllowRedirect = allowRedirect;
	}
}
