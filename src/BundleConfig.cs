using System.Collections.Generic;
using System.IO;

/// <summary>
/// The asset-bundle manifest: for each asset, by its extension-less resource path (e.g.
/// "assets/gamedata/resources/ui/no_image"), the bundle that holds it and its name inside; and the bundles to load up
/// front. Bundle files lie in the bundles folder of the internal settings. Read from JSON (Resources "BundleConfig").
/// </summary>
[System.Serializable]
public class BundleConfig
{
    public Dictionary<string, AssetsData> Assets = new Dictionary<string, AssetsData>();
    public List<string> Dependencies = new List<string>();

    public AssetsData GetAssetByHeadKeyB(string path)
    {
        AssetsData data;
        Assets.TryGetValue(path, out data);
        return data;
    }

    public List<string> EnumerateDependencyNames()
    {
        return Dependencies;
    }

    public List<string> GatherDependencyNames() { return EnumerateDependencyNames(); }
    public List<string> CollectDependencyNamesFromOneD() { return EnumerateDependencyNames(); }
    public List<string> ListAllDependencyNames() { return EnumerateDependencyNames(); }
    public List<string> CollectDependencyNamesFromZeroB() { return EnumerateDependencyNames(); }
    public List<string> CollectDependencyNamesSkipFirst() { return EnumerateDependencyNames(); }
    public List<string> CollectDependencyNames() { return EnumerateDependencyNames(); }
    public List<string> ListDependencyNames() { return EnumerateDependencyNames(); }

    /// <summary>The bundle's file, or "" if there is none.</summary>
    public string GetAvailableBundlePath(string bundleName)
    {
        string path = InternalSettings.GetBundlePath(bundleName);
        return File.Exists(path) ? path : string.Empty;
    }

    public string ResolveBundlePath(string bundleName) { return GetAvailableBundlePath(bundleName); }
    public string ResolveBundlePathC(string bundleName) { return GetAvailableBundlePath(bundleName); }
    public string ResolveBundlePathE(string bundleName) { return GetAvailableBundlePath(bundleName); }
    public string ResolveBundlePathF(string bundleName) { return GetAvailableBundlePath(bundleName); }
    public string ResolveBundlePathG(string bundleName) { return GetAvailableBundlePath(bundleName); }
    public string ResolveBundlePathH(string bundleName) { return GetAvailableBundlePath(bundleName); }
    public string ResolveBundlePathI(string bundleName) { return GetAvailableBundlePath(bundleName); }
    public string ResolveBundlePathJ(string bundleName) { return GetAvailableBundlePath(bundleName); }
    public string ResolveBundlePathL(string bundleName) { return GetAvailableBundlePath(bundleName); }
    public string ResolveBundlePathM(string bundleName) { return GetAvailableBundlePath(bundleName); }
}

/// <summary>Where an asset lies: its bundle's name and its name inside the bundle.</summary>
[System.Serializable]
public class AssetsData
{
    public string BundleName;
    public string Path;
}
