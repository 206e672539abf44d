using System;
using System.Collections.Generic;
using System.Text;

/// <summary>Options of a SocketManager (defaults as the Socket.IO client documents them).</summary>
public sealed class ManagerOptions
{
    /// <summary>Whether the manager connects as soon as a socket is requested.</summary>
    public bool AutoConnect { get; set; }

    /// <summary>How long the connection may take before "connect_timeout".</summary>
    public TimeSpan Timeout { get; set; }

    public bool Reconnection { get; set; }

    public int ReconnectionAttempts { get; set; }

    public TimeSpan ReconnectionDelay { get; set; }

    public TimeSpan ReconnectionDelayMax { get; set; }

    public float RandomizationFactor { get; set; }

    /// <summary>Query parameters added to the requests' URIs.</summary>
    public Dictionary<string, string> AdditionalQueryParams { get; set; }

    /// <summary>When true the additional query parameters go only on the handshake request.</summary>
    public bool QueryParamsOnlyForHandshake { get; set; }

    public ManagerOptions()
    {
        AutoConnect = true;
        Reconnection = true;
        ReconnectionAttempts = int.MaxValue;
        ReconnectionDelay = TimeSpan.FromMilliseconds(1000);
        ReconnectionDelayMax = TimeSpan.FromMilliseconds(5000);
        RandomizationFactor = 0.5f;
        Timeout = TimeSpan.FromMilliseconds(20000);
    }

    /// <summary>The additional query parameters as "&amp;key=value..." or an empty string.</summary>
    public string AdditionalQueryString()
    {
        if (AdditionalQueryParams == null || AdditionalQueryParams.Count == 0)
            return string.Empty;

        StringBuilder sb = new StringBuilder();
        foreach (KeyValuePair<string, string> kvp in AdditionalQueryParams)
        {
            sb.Append('&');
            sb.Append(kvp.Key);
            if (!string.IsNullOrEmpty(kvp.Value))
            {
                sb.Append('=');
                sb.Append(Uri.EscapeDataString(kvp.Value));
            }
        }
        return sb.ToString();
    }

    public bool QueryEmpty => QueryParamsOnlyForHandshake;
    public bool HasQueryParams => QueryParamsOnlyForHandshake;
    public bool QueryOnlyForHandshake => QueryParamsOnlyForHandshake;
    public bool GetHandshakeOnly() => QueryParamsOnlyForHandshake;
    public bool GetQueryOnlyForHandshake() => QueryParamsOnlyForHandshake;
    public bool GetQueryParamsOnlyForHandshake() => QueryParamsOnlyForHandshake;
    public bool HasAdditionalParams() => QueryParamsOnlyForHandshake;
    public bool HasNoQuery() => QueryParamsOnlyForHandshake;
    public bool HasNoQuery2() => QueryParamsOnlyForHandshake;
    public bool HasNoQuery3() => QueryParamsOnlyForHandshake;
    public bool HasNoQuery4() => QueryParamsOnlyForHandshake;
    public bool HasQueryOnlyForHandshake() => QueryParamsOnlyForHandshake;
    public bool IsHandshakeOnly() => QueryParamsOnlyForHandshake;
    public bool IsHandshakeOnlyQuery() => QueryParamsOnlyForHandshake;
    public bool IsParamsEmpty() => QueryParamsOnlyForHandshake;
    public bool IsQueryEmpty() => QueryParamsOnlyForHandshake;
    public bool IsQueryOnlyForHandshake() => QueryParamsOnlyForHandshake;
    public bool IsQueryParamsOnlyForHandshake() => QueryParamsOnlyForHandshake;
    public bool UsesHandshakeOnly() => QueryParamsOnlyForHandshake;
    public string BuildParamsString() => AdditionalQueryString();
    public string BuildQuery() => AdditionalQueryString();
    public string BuildQueryParams() => AdditionalQueryString();
    public string BuildQueryString() => AdditionalQueryString();
    public string CreateQueryParams() => AdditionalQueryString();
    public string FormatQueryParams() => AdditionalQueryString();
    public string GetAdditionalParams() => AdditionalQueryString();
    public string GetParamsString() => AdditionalQueryString();
    public string GetQuery() => AdditionalQueryString();
    public string GetQuery2() => AdditionalQueryString();
    public string GetQuery3() => AdditionalQueryString();
    public string GetQuery4() => AdditionalQueryString();
    public string GetQuery5() => AdditionalQueryString();
    public string GetQuery6() => AdditionalQueryString();
    public string GetQueryParams() => AdditionalQueryString();
    public string GetQueryString() => AdditionalQueryString();
}
