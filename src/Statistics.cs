/// <summary>What HttpManager.GetStatistics found: connections, the disk cache and the cookie jar.</summary>
public sealed class Statistics
{
    public StatisticsFlags QueryFlags;

    public int Connections;
    public int ActiveConnections;
    public int FreeConnections;
    public int RecycledConnections;
    public int RequestsInQueue;

    public int CacheEntityCount;
    public ulong CacheSize;

    public int CookieCount;
    public uint CookieJarSize;
}
