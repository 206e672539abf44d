/*
 * Classifies a URI's scheme as WebSocket or HTTP, secure or not, and builds the matching response
 * object over an open stream.
 */
using System;
using System.IO;

internal static class ResponseFactory
{
    public static HttpResponse CreateResponse(CacheEntry protocolType, HTTPRequest request, Stream stream, bool isSecure, bool hasProxy)
    {
        switch (protocolType)
        {
            case CacheEntry.WebSocket:
                return new WebSocketConnection(request, stream, isSecure, hasProxy);

            case CacheEntry.ServerSentEvents:
                return new ServerSentEventsResponse(request, stream, isSecure, hasProxy);

            // Any other kind, including HTTP, falls back to a plain HttpResponse.
            default:
                return new HttpResponse(request, stream, isSecure, hasProxy);
        }
    }

    public static CacheEntry GetProtocolKind(Uri uri)
    {
        // Lowercasing makes the match case-insensitive, so "WSS" also yields WebSocket; this
        // method never returns ServerSentEvents, so that kind must come from elsewhere.
        switch (uri.Scheme.ToLowerInvariant())
        {
            case "ws":
            case "wss":
                return CacheEntry.WebSocket;

            default:
                return CacheEntry.HTTP;
        }
    }

    public static bool IsSecureScheme(Uri uri)
    {
        switch (uri.Scheme.ToLowerInvariant())
        {
            case "https":
            case "wss":
                return true;

            default:
                return false;
        }
    }
}
