/// <summary>The protocol a request speaks; Unknown means the one its URI's scheme names.</summary>
public enum CacheEntry
{
    Unknown,
    HTTP,
    WebSocket,
    ServerSentEvents
}
