global using RuntimeEnvironment = global::AppConfig;
global using PlatformHelper = global::AppConfig;
using UnityEngine;

/// <summary>
/// The app's current configuration: which resolution's assets it uses, and whether the game data lives under the
/// persistent data path (mobile players) rather than beside the player. The flag has three names in the code.
/// </summary>
public class AppConfig
{
    public enum ServiceEndpoint
    {
        PATH_SMALL,
        PATH_BIG
    }

    private static readonly AppConfig current = new AppConfig();

    public ServiceEndpoint Endpoint;

    public static AppConfig GetCurrent()
    {
        return current;
    }

    public static bool UsePersistentData
    {
        get { return Application.isMobilePlatform; }
    }

    public static bool UsePersistentPath { get { return UsePersistentData; } }
}
