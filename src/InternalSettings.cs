using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The game's internal settings, read once from the LocalInternalSettings data (Resources "LocalInternalSettings",
/// JSON), and the key-to-path lookups built on them: a resource key resolves through the ResourcePaths table, a bundle
/// key to its file in the bundles folder (relative to the game-data folder unless rooted).
/// </summary>
public static class InternalSettings
{
    private static LocalInternalSettings settings;

    public static LocalInternalSettings Settings
    {
        get
        {
            if (settings == null)
            {
                TextAsset data = Resources.Load<TextAsset>("LocalInternalSettings");
                settings = (data == null) ? new LocalInternalSettings() : JsonConvert.DeserializeObject<LocalInternalSettings>(data.text);
            }
            return settings;
        }
    }

    public static string NoImageTexture
    {
        get { return Settings.NoImageTexture; }
    }

    public static string GetNoImageTexturePath() { return NoImageTexture; }
    public static string GetNoImageTexturePath2() { return NoImageTexture; }
    public static string GetNoImageTexturePath3() { return NoImageTexture; }

    public static string ResolvePath(string key)
    {
        return ResourcePaths.GetResolvedPath(key);
    }

    public static string GetBundlePath(string key)
    {
        return IResourceLocator.CombineWithGameDataFolder(Settings.BundlesPath + "/" + key);
    }
}
