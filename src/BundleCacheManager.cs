/*
 * Loads Unity AssetBundles from files named by a BundleConfig, caches each loaded bundle by name,
 * and serves typed asset loads from them. Each Initialize method stores a new config, unloads the
 * bundles recorded as dependencies (some keep the assets already loaded from them, others destroy
 * those assets), prunes cache entries whose bundles are gone, and then loads a fresh dependency
 * list through one of the LoadBundleBy methods. Those methods differ only in which config call
 * turns a name into a file path. They all share one name cache, so whichever method loads a name
 * first decides the bundle that later callers get. Asset loads map a resource key to a bundle name
 * and an in-bundle path through the config, ReleaseAsset methods pass an object on to
 * ResourceManager, and NoOpHook methods do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class BundleCacheManager
{
  /// <summary>
  /// Name-to-bundle cache, filled only by successful LoadFromFile calls in the LoadBundleBy
  /// methods. A key found here is returned without asking the config, and entries leave only
  /// through DropUnloadedBundles.
  /// </summary>
  private static readonly Dictionary<string, AssetBundle> CacheFiles = new Dictionary<string, AssetBundle>();
  /// <summary>
  /// Bundles collected by the most recent Initialize call. These are the only bundles the Unload
  /// methods release; a bundle loaded through a direct public LoadBundleBy call stays loaded and
  /// cached across Initialize calls unless a dependency list also names it.
  /// </summary>
  private static readonly List<AssetBundle> dependencyBundles = new List<AssetBundle>();
  /// <summary>
  /// Null until the first Initialize call. While it is null, every LoadBundleBy method returns null
  /// for names that are not already cached, and both asset loaders return null.
  /// </summary>
  private static BundleConfig bundleConfig = null;

  public static void InitializeUnloadAndLoad(BundleConfig config)
  {
    // The config is replaced before unloading, and the loader that follows reads both its name
    // list and its paths from this new config.
    bundleConfig = config;
    // Unload(false) frees the bundle data but leaves assets already loaded from it alive, so
    // objects in use keep working.
    UnloadDependencies();
    LoadEnumeratedDependencies();
  }

  public static void InitializeForcedReload(BundleConfig config)
  {
    bundleConfig = config;
    // Unload(true) also destroys every asset loaded from these bundles, so references held
    // elsewhere become destroyed objects.
    UnloadDependenciesWithAssets();
    LoadAllListedDependencies();
  }

  public static void ReleaseAssetForced(UnityEngine.Object obj)
  {
    // Passes the object to ResourceManager.ReleaseObject4 with the flag true; the meaning of the
    // number and the flag is decided there.
    ResourceManager.ReleaseObject4(obj, true);
  }

  public static void ReleaseAssetQueued(UnityEngine.Object obj)
  {
    ResourceManager.ReleaseObject3(obj, true);
  }

  public static void ReleaseAssetCached(UnityEngine.Object obj)
  {
    ResourceManager.ReleaseObject11(obj, true);
  }

  public static void ReleaseAssetPooled(UnityEngine.Object obj)
  {
    ResourceManager.ReleaseObject7(obj, true);
  }

  /// <summary>
  /// Empty body: calling this has no effect.
  /// </summary>
  public static void NoOpHookEight()
  {
  }

  public static void ReleaseAssetEntry(UnityEngine.Object obj)
  {
    ResourceManager.ReleaseObject10(obj, true);
  }

  public static void NoOpHookTen()
  {
  }

  public static void InitializeRefreshAll(BundleConfig config)
  {
    bundleConfig = config;
    // Uses the asset-destroying unload, then loads the names from CollectDependencyNamesFromZeroB
    // through LoadBundleByVariant.
    UnloadDependenciesWithAssetsB();
    LoadDependenciesFromZeroB();
  }

  public static void ReleaseAssetGroup(UnityEngine.Object obj)
  {
    ResourceManager.ReleaseObject9(obj, true);
  }

  public static void ReleaseAssetTracked(UnityEngine.Object obj)
  {
    ResourceManager.ReleaseObject2(obj, true);
  }

  public static void ReleaseAssetBatch(UnityEngine.Object obj)
  {
    // Makes exactly the same call as ReleaseAssetTracked.
    ResourceManager.ReleaseObject2(obj, true);
  }

  public static void ReleaseAssetSlot(UnityEngine.Object obj)
  {
    // Same target as ReleaseAssetPooled, but passes false.
    ResourceManager.ReleaseObject7(obj, false);
  }

  public static void ReleaseAssetDelayed(UnityEngine.Object obj)
  {
    ResourceManager.ReleaseObject12(obj, false);
  }

  public static void InitializeDropAndRebuild(BundleConfig config)
  {
    bundleConfig = config;
    // Uses the asset-keeping unload, then loads the names from CollectDependencyNamesFromOneD
    // through LoadBundleByBuildId.
    UnloadDependenciesC();
    LoadDependenciesFromOneD();
  }

  public static void NoOpHookEleven()
  {
  }

  public static void NoOpHookTwelve()
  {
  }

  public static void NoOpHookThree()
  {
  }

  public static void ReleaseAssetRecord(UnityEngine.Object obj)
  {
    ResourceManager.ReleaseObject16(obj, false);
  }

  public static void ReleaseAssetSoft(UnityEngine.Object obj)
  {
    // Same target as ReleaseAssetItem, but passes false.
    ResourceManager.ReleaseObject6(obj, false);
  }

  public static void ReleaseAssetItem(UnityEngine.Object obj)
  {
    ResourceManager.ReleaseObject6(obj, true);
  }

  public static void ReleaseAssetInstance(UnityEngine.Object obj)
  {
    ResourceManager.ReleaseObject13(obj, true);
  }

  public static void NoOpHookSix()
  {
  }

  public static void NoOpHookOne()
  {
  }

  public static void NoOpHookNine()
  {
  }

  public static void ReleaseAssetHandle(UnityEngine.Object obj)
  {
    // Shares ReleaseObject1 with ReleaseAssetScoped, which passes true instead.
    ResourceManager.ReleaseObject1(obj, false);
  }

  public static void InitializeUnloadPartial(BundleConfig config)
  {
    bundleConfig = config;
    // Runs the same asset-keeping unload and the same LoadCollectedDependencies step as
    // InitializeLoadSubset.
    UnloadDependenciesD();
    LoadCollectedDependencies();
  }

  public static void NoOpHookFourteen()
  {
  }

  public static void NoOpHookFifteen()
  {
  }

  public static void NoOpHookSixteen()
  {
  }

  public static void NoOpHookTwo()
  {
  }

  public static void InitializeSwapBundles(BundleConfig config)
  {
    bundleConfig = config;
    UnloadDependenciesC();
    LoadListedDependencies();
  }

  private static void LoadGatheredDependencies()
  {
    // The name list is walked in order, and names whose bundle cannot be loaded are skipped, so
    // the recorded list can be shorter. Example: for names [a, b] with a already cached and b
    // resolving to an empty path, a is added from the cache and b is skipped.
    List<string> dependencyFiles = bundleConfig.GatherDependencyNames();
    foreach (string dependency in dependencyFiles)
    {
      AssetBundle bundle = LoadBundleByVariant(dependency);
      // The implicit bool of a Unity object is false both for null and for a destroyed bundle.
      if (bundle)
      {
        // A cached name still yields its bundle here, so a bundle first loaded by a direct public
        // call becomes a dependency and is unloaded by the next Initialize call.
        dependencyBundles.Add(bundle);
      }
    }
  }

  private static void UnloadDependencies()
  {
    foreach (AssetBundle bundle in dependencyBundles)
    {
      bundle.Unload(false);
    }
    // The list is cleared only after the loop, because a List cannot be modified while foreach is
    // enumerating it.
    dependencyBundles.Clear();
    // This must run after the unloads. Only then do the unloaded bundles compare as destroyed, so
    // their names leave the cache and a later load reads the file again instead of returning a
    // dead object.
    DropUnloadedBundles();
  }

  // An unloaded bundle leaves the name cache, so that the loaders load it again.
  private static void DropUnloadedBundles()
  {
    // The keys are copied into a new list because removing from a Dictionary while enumerating its
    // Keys throws InvalidOperationException.
    foreach (string name in new List<string>(CacheFiles.Keys))
    {
      // Only destroyed bundles are removed; a live bundle stays cached under its name even if it
      // was never a dependency.
      if (!CacheFiles[name]) CacheFiles.Remove(name);
    }
  }

  public static void NoOpHookFive()
  {
  }

  public static void InitializeLoadSubset(BundleConfig config)
  {
    bundleConfig = config;
    UnloadDependenciesB();
    LoadCollectedDependencies();
  }

  public static void InitializeReleaseAndLoad(BundleConfig config)
  {
    bundleConfig = config;
    UnloadDependenciesC();
    // Same unload-and-load sequence as InitializeUnloadAndLoad.
    LoadEnumeratedDependencies();
  }

  public static void ReleaseAssetScoped(UnityEngine.Object obj)
  {
    ResourceManager.ReleaseObject1(obj, true);
  }

  public static void ReleaseAssetLazy(UnityEngine.Object obj)
  {
    ResourceManager.ReleaseObject19(obj, false);
  }

  public static void InitializeForceRebuild(BundleConfig config)
  {
    bundleConfig = config;
    UnloadDependenciesWithAssetsB();
    LoadEnumeratedDependenciesB();
  }

  public static void NoOpHookThirteen()
  {
  }

  public static void NoOpHookFour()
  {
  }

  public static void InitializeRestoreBundles(BundleConfig config)
  {
    bundleConfig = config;
    UnloadDependenciesWithAssetsC();
    LoadDependenciesSkipFirst();
  }

  public static void NoOpHookSeven()
  {
  }

  public static void InitializeClearAndLoad(BundleConfig config)
  {
    bundleConfig = config;
    UnloadDependenciesWithAssetsC();
    LoadGatheredDependencies();
  }

  /// <summary>
  /// Checks the cache first, then resolves a path with ResolveBundlePathG and loads the file.
  /// Example: the first call for "ui", with a path that loads, caches and returns the bundle, and a
  /// second call returns that same object from the cache.
  /// </summary>
  public static AssetBundle LoadBundleByBuildId(string bundleName)
  {
    if (CacheFiles.ContainsKey(bundleName))
    {
      return CacheFiles[bundleName];
    }
    if (bundleConfig != null)
    {
      string path = bundleConfig.ResolveBundlePathG(bundleName);
      // A null or empty path ends at the final return null, and the disk is never touched.
      if (!PathValidator.IsNullOrEmpty(path))
      {
        AssetBundle proxy = AssetBundle.LoadFromFile(path);
        // A failed LoadFromFile yields null, which is returned but not cached, so the next call
        // for the same name tries the file again.
        if (proxy)
        {
          CacheFiles.Add(bundleName, proxy);
        }
        return proxy;
      }
    }
    return null;
  }

  public static void InitializeTrimAndLoad(BundleConfig config)
  {
    bundleConfig = config;
    UnloadDependenciesWithAssetsB();
    LoadListedDependenciesB();
  }

  /// <summary>
  /// Returns the named asset together with its sub-assets of type T, or null when no bundle can be
  /// found for the key.
  /// </summary>
  public static T[] LoadAssetsWithSubAssets<T>(string resourcePath) where T : UnityEngine.Object
  {
    // resourcePath is passed by ref and comes back rewritten to the path stored in the config's
    // asset entry.
    AssetBundle proxy = ResolveAsset(ref resourcePath);
    if (proxy == null)
    {
      return null;
    }
    return proxy.LoadAssetWithSubAssets<T>(resourcePath);
  }

  public static T LoadAssetOfType<T>(string resourcePath) where T : UnityEngine.Object
  {
    AssetBundle proxy = ResolveAsset(ref resourcePath);
    if (proxy == null)
    {
      return null;
    }
    return proxy.LoadAsset<T>(resourcePath);
  }

  /// <summary>
  /// On success the bundle comes from LoadBundleByHandle, and the ref argument is replaced by
  /// data.Path, so the caller loads by in-bundle path rather than by the original key.
  /// </summary>
  private static AssetBundle ResolveAsset(ref string resourcePath)
  {
    if (bundleConfig != null)
    {
      // The lookup runs before the emptiness check, so a null or empty key still reaches
      // GetAssetByHeadKeyB.
      AssetsData data = bundleConfig.GetAssetByHeadKeyB(resourcePath);
      if (!PathValidator.IsNullOrEmpty(resourcePath) && data != null)
      {
        AssetBundle proxy = LoadBundleByHandle(data.BundleName);
        // The path is rewritten even when the bundle failed to load; both callers check the bundle
        // for null first and then ignore the path.
        resourcePath = data.Path;
        return proxy;
      }
    }
    return null;
  }

  private static void LoadDependenciesFromOneD()
  {
    List<string> dependencyFiles = bundleConfig.CollectDependencyNamesFromOneD();
    foreach (string dependency in dependencyFiles)
    {
      AssetBundle bundle = LoadBundleByBuildId(dependency);
      if (bundle)
      {
        dependencyBundles.Add(bundle);
      }
    }
  }

  private static void UnloadDependenciesB()
  {
    foreach (AssetBundle bundle in dependencyBundles)
    {
      bundle.Unload(false);
    }
    dependencyBundles.Clear();
    DropUnloadedBundles();
  }

  private static void UnloadDependenciesC()
  {
    foreach (AssetBundle bundle in dependencyBundles)
    {
      bundle.Unload(false);
    }
    dependencyBundles.Clear();
    DropUnloadedBundles();
  }

  private static void UnloadDependenciesD()
  {
    foreach (AssetBundle bundle in dependencyBundles)
    {
      bundle.Unload(false);
    }
    dependencyBundles.Clear();
    DropUnloadedBundles();
  }

  /// <summary>
  /// Destroys the loaded assets as well, like UnloadDependenciesWithAssets and
  /// UnloadDependenciesWithAssetsB.
  /// </summary>
  private static void UnloadDependenciesWithAssetsC()
  {
    foreach (AssetBundle bundle in dependencyBundles)
    {
      bundle.Unload(true);
    }
    dependencyBundles.Clear();
    DropUnloadedBundles();
  }

  private static void UnloadDependenciesWithAssets()
  {
    foreach (AssetBundle bundle in dependencyBundles)
    {
      bundle.Unload(true);
    }
    dependencyBundles.Clear();
    DropUnloadedBundles();
  }

  private static void UnloadDependenciesWithAssetsB()
  {
    foreach (AssetBundle bundle in dependencyBundles)
    {
      bundle.Unload(true);
    }
    dependencyBundles.Clear();
    DropUnloadedBundles();
  }

  private static void LoadAllListedDependencies()
  {
    List<string> dependencyFiles = bundleConfig.ListAllDependencyNames();
    foreach (string dependency in dependencyFiles)
    {
      // Resolves each name through ResolveBundlePathL; an already cached name skips that resolver
      // entirely.
      AssetBundle bundle = LoadBundleByKey(dependency);
      if (bundle)
      {
        dependencyBundles.Add(bundle);
      }
    }
  }

  private static void LoadDependenciesFromZeroB()
  {
    List<string> dependencyFiles = bundleConfig.CollectDependencyNamesFromZeroB();
    foreach (string dependency in dependencyFiles)
    {
      AssetBundle bundle = LoadBundleByVariant(dependency);
      if (bundle)
      {
        dependencyBundles.Add(bundle);
      }
    }
  }

  private static void LoadDependenciesSkipFirst()
  {
    List<string> dependencyFiles = bundleConfig.CollectDependencyNamesSkipFirst();
    foreach (string dependency in dependencyFiles)
    {
      // Paths come from GetAvailableBundlePath, which is shared with LoadBundleByAlias.
      AssetBundle bundle = LoadBundleByLevel(dependency);
      if (bundle)
      {
        dependencyBundles.Add(bundle);
      }
    }
  }

  private static void LoadCollectedDependencies()
  {
    List<string> dependencyFiles = bundleConfig.CollectDependencyNames();
    foreach (string dependency in dependencyFiles)
    {
      AssetBundle bundle = LoadBundleByPlatform(dependency);
      if (bundle)
      {
        dependencyBundles.Add(bundle);
      }
    }
  }

  private static void LoadListedDependenciesB()
  {
    List<string> dependencyFiles = bundleConfig.ListDependencyNames();
    foreach (string dependency in dependencyFiles)
    {
      // Reads the same ListDependencyNames list as LoadListedDependencies but resolves through
      // LoadBundleByAlias instead of LoadBundleByBuildId.
      AssetBundle bundle = LoadBundleByAlias(dependency);
      if (bundle)
      {
        dependencyBundles.Add(bundle);
      }
    }
  }

  private static void LoadEnumeratedDependencies()
  {
    List<string> dependencyFiles = bundleConfig.EnumerateDependencyNames();
    foreach (string dependency in dependencyFiles)
    {
      AssetBundle bundle = LoadBundleByLevel(dependency);
      if (bundle)
      {
        dependencyBundles.Add(bundle);
      }
    }
  }

  private static void LoadListedDependencies()
  {
    List<string> dependencyFiles = bundleConfig.ListDependencyNames();
    foreach (string dependency in dependencyFiles)
    {
      AssetBundle bundle = LoadBundleByBuildId(dependency);
      if (bundle)
      {
        dependencyBundles.Add(bundle);
      }
    }
  }

  private static void LoadEnumeratedDependenciesB()
  {
    List<string> dependencyFiles = bundleConfig.EnumerateDependencyNames();
    foreach (string dependency in dependencyFiles)
    {
      // This is the same loader ResolveAsset uses for asset lookups.
      AssetBundle bundle = LoadBundleByHandle(dependency);
      if (bundle)
      {
        dependencyBundles.Add(bundle);
      }
    }
  }

  /// <summary>
  /// Same cache-then-file steps as LoadBundleByBuildId, with paths from ResolveBundlePathL.
  /// </summary>
  public static AssetBundle LoadBundleByKey(string bundleName)
  {
    if (CacheFiles.ContainsKey(bundleName))
    {
      return CacheFiles[bundleName];
    }
    if (bundleConfig != null)
    {
      string path = bundleConfig.ResolveBundlePathL(bundleName);
      if (!PathValidator.IsNullOrEmpty(path))
      {
        AssetBundle proxy = AssetBundle.LoadFromFile(path);
        if (proxy)
        {
          CacheFiles.Add(bundleName, proxy);
        }
        return proxy;
      }
    }
    return null;
  }

  public static AssetBundle LoadBundleByPlatform(string bundleName)
  {
    if (CacheFiles.ContainsKey(bundleName))
    {
      return CacheFiles[bundleName];
    }
    if (bundleConfig != null)
    {
      // Paths come from ResolveBundlePathF.
      string path = bundleConfig.ResolveBundlePathF(bundleName);
      if (!PathValidator.IsNullOrEmpty(path))
      {
        AssetBundle proxy = AssetBundle.LoadFromFile(path);
        if (proxy)
        {
          CacheFiles.Add(bundleName, proxy);
        }
        return proxy;
      }
    }
    return null;
  }

  public static AssetBundle LoadBundleByGroup(string bundleName)
  {
    if (CacheFiles.ContainsKey(bundleName))
    {
      return CacheFiles[bundleName];
    }
    if (bundleConfig != null)
    {
      // ResolveBundlePathE also serves LoadBundleByHandle and LoadBundleByScene, so these three
      // methods behave identically.
      string path = bundleConfig.ResolveBundlePathE(bundleName);
      if (!PathValidator.IsNullOrEmpty(path))
      {
        AssetBundle proxy = AssetBundle.LoadFromFile(path);
        if (proxy)
        {
          CacheFiles.Add(bundleName, proxy);
        }
        return proxy;
      }
    }
    return null;
  }

  public static AssetBundle LoadBundleByHandle(string bundleName)
  {
    if (CacheFiles.ContainsKey(bundleName))
    {
      return CacheFiles[bundleName];
    }
    if (bundleConfig != null)
    {
      string path = bundleConfig.ResolveBundlePathE(bundleName);
      if (!PathValidator.IsNullOrEmpty(path))
      {
        AssetBundle proxy = AssetBundle.LoadFromFile(path);
        if (proxy)
        {
          CacheFiles.Add(bundleName, proxy);
        }
        return proxy;
      }
    }
    return null;
  }

  public static AssetBundle LoadBundleByPackage(string bundleName)
  {
    if (CacheFiles.ContainsKey(bundleName))
    {
      return CacheFiles[bundleName];
    }
    if (bundleConfig != null)
    {
      // Paths come from ResolveBundlePathI.
      string path = bundleConfig.ResolveBundlePathI(bundleName);
      if (!PathValidator.IsNullOrEmpty(path))
      {
        AssetBundle proxy = AssetBundle.LoadFromFile(path);
        if (proxy)
        {
          CacheFiles.Add(bundleName, proxy);
        }
        return proxy;
      }
    }
    return null;
  }

  public static AssetBundle LoadBundleByLevel(string bundleName)
  {
    if (CacheFiles.ContainsKey(bundleName))
    {
      return CacheFiles[bundleName];
    }
    if (bundleConfig != null)
    {
      // GetAvailableBundlePath is also used by LoadBundleByAlias, so both methods return the same
      // result for the same name.
      string path = bundleConfig.GetAvailableBundlePath(bundleName);
      if (!PathValidator.IsNullOrEmpty(path))
      {
        AssetBundle proxy = AssetBundle.LoadFromFile(path);
        if (proxy)
        {
          CacheFiles.Add(bundleName, proxy);
        }
        return proxy;
      }
    }
    return null;
  }

  public static AssetBundle LoadBundleByManifest(string bundleName)
  {
    if (CacheFiles.ContainsKey(bundleName))
    {
      return CacheFiles[bundleName];
    }
    if (bundleConfig != null)
    {
      // Paths come from ResolveBundlePath.
      string path = bundleConfig.ResolveBundlePath(bundleName);
      if (!PathValidator.IsNullOrEmpty(path))
      {
        AssetBundle proxy = AssetBundle.LoadFromFile(path);
        if (proxy)
        {
          CacheFiles.Add(bundleName, proxy);
        }
        return proxy;
      }
    }
    return null;
  }

  public static AssetBundle LoadBundleByScene(string bundleName)
  {
    if (CacheFiles.ContainsKey(bundleName))
    {
      return CacheFiles[bundleName];
    }
    if (bundleConfig != null)
    {
      string path = bundleConfig.ResolveBundlePathE(bundleName);
      if (!PathValidator.IsNullOrEmpty(path))
      {
        AssetBundle proxy = AssetBundle.LoadFromFile(path);
        if (proxy)
        {
          CacheFiles.Add(bundleName, proxy);
        }
        return proxy;
      }
    }
    return null;
  }

  public static AssetBundle LoadBundleByAlias(string bundleName)
  {
    if (CacheFiles.ContainsKey(bundleName))
    {
      return CacheFiles[bundleName];
    }
    if (bundleConfig != null)
    {
      string path = bundleConfig.GetAvailableBundlePath(bundleName);
      if (!PathValidator.IsNullOrEmpty(path))
      {
        AssetBundle proxy = AssetBundle.LoadFromFile(path);
        if (proxy)
        {
          CacheFiles.Add(bundleName, proxy);
        }
        return proxy;
      }
    }
    return null;
  }

  public static AssetBundle LoadBundleByEntryName(string bundleName)
  {
    if (CacheFiles.ContainsKey(bundleName))
    {
      return CacheFiles[bundleName];
    }
    if (bundleConfig != null)
    {
      // Paths come from ResolveBundlePathJ.
      string path = bundleConfig.ResolveBundlePathJ(bundleName);
      if (!PathValidator.IsNullOrEmpty(path))
      {
        AssetBundle proxy = AssetBundle.LoadFromFile(path);
        if (proxy)
        {
          CacheFiles.Add(bundleName, proxy);
        }
        return proxy;
      }
    }
    return null;
  }

  public static AssetBundle LoadBundleByLocale(string bundleName)
  {
    if (CacheFiles.ContainsKey(bundleName))
    {
      return CacheFiles[bundleName];
    }
    if (bundleConfig != null)
    {
      // Paths come from ResolveBundlePathC.
      string path = bundleConfig.ResolveBundlePathC(bundleName);
      if (!PathValidator.IsNullOrEmpty(path))
      {
        AssetBundle proxy = AssetBundle.LoadFromFile(path);
        if (proxy)
        {
          CacheFiles.Add(bundleName, proxy);
        }
        return proxy;
      }
    }
    return null;
  }

  public static AssetBundle LoadBundleByCatalog(string bundleName)
  {
    if (CacheFiles.ContainsKey(bundleName))
    {
      return CacheFiles[bundleName];
    }
    if (bundleConfig != null)
    {
      // Paths come from ResolveBundlePathM.
      string path = bundleConfig.ResolveBundlePathM(bundleName);
      if (!PathValidator.IsNullOrEmpty(path))
      {
        AssetBundle proxy = AssetBundle.LoadFromFile(path);
        if (proxy)
        {
          CacheFiles.Add(bundleName, proxy);
        }
        return proxy;
      }
    }
    return null;
  }

  /// <summary>
  /// Same cache-then-file steps, with paths from ResolveBundlePathH. Because the cache is keyed by
  /// name alone, a name cached by any other loader is returned here without this resolver being
  /// consulted.
  /// </summary>
  public static AssetBundle LoadBundleByVariant(string bundleName)
  {
    if (CacheFiles.ContainsKey(bundleName))
    {
      return CacheFiles[bundleName];
    }
    if (bundleConfig != null)
    {
      string path = bundleConfig.ResolveBundlePathH(bundleName);
      if (!PathValidator.IsNullOrEmpty(path))
      {
        AssetBundle proxy = AssetBundle.LoadFromFile(path);
        if (proxy)
        {
          CacheFiles.Add(bundleName, proxy);
        }
        return proxy;
      }
    }
    return null;
  }
}
