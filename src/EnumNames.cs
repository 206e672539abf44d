/// <summary>The event names of the Socket.IO and Engine.IO packet types, and the names a user may not emit.</summary>
public static class EnumNames
{
    private static readonly string[] PacketNames = { "connect", "disconnect", "event", "ack", "error", "binaryevent", "binaryack" };

    private static readonly string[] EngineNames = { "open", "close", "ping", "pong", "message", "upgrade", "noop" };

    private static readonly string[] Blacklist = { "connect", "connect_error", "connect_timeout", "disconnect", "error", "reconnect", "reconnect_attempt", "reconnect_failed", "reconnecting" };

    public static string GetName(PacketType type)
    {
        return GetNameFor(type);
    }

    public static string GetNameFor(PacketType type)
    {
        return type == PacketType.Unknown ? "unknown" : PacketNames[(int)type];
    }

    public static string GetNameFor(EngineIoPacketType type)
    {
        return type == EngineIoPacketType.Unknown ? "unknown" : EngineNames[(int)type];
    }

    public static bool IsBlacklisted(string eventName)
    {
        return System.Array.IndexOf(Blacklist, eventName.ToLower()) >= 0 || System.Array.IndexOf(PacketNames, eventName.ToLower()) >= 0 || System.Array.IndexOf(EngineNames, eventName.ToLower()) >= 0;
    }
}
