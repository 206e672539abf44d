using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Singleton MonoBehaviour that hands out scene root objects and their SceneConfig components, and
/// reports each result back through callEvent rather than a return value.
/// </summary>
public class SceneLoader : ExtentionBehaviour {
    public const string Server = "http://127.0.0.1";

    public const string DataFolderName = "Export";

    /// <summary>
    /// Stays null until Start runs InitializeCachePath, so the file-existence checks in GetScene
    /// depend on Start having run first.
    /// </summary>
    public static string CachePath { get; private set; }

    private static SceneLoader instance;

    /// <summary>
    /// Static, so it survives instance replacement and lets Start tell the first SceneLoader apart
    /// from any later ones.
    /// </summary>
    private static bool initialized;

    /// <summary>
    /// Keeps each loaded bundle keyed by scene name, so repeat requests instantiate its mainAsset
    /// again without reading the file or network.
    /// </summary>
    private static readonly Dictionary<string, AssetBundle>
        loadedBundles = new Dictionary<string, AssetBundle>();

    private static readonly Dictionary<string, SceneConfig>
        loadedConfigs = new Dictionary<string, SceneConfig>();

    /// <summary>
    /// Event ids passed to callEvent; GetScene and the coroutines pass the literals 0 and 1, which
    /// match these values.
    /// </summary>
    public const int OnSceneLoadDone = 0;
    public const int OnConfigLoadDone = 1;

    /// <summary>
    /// Lazily resolves the instance: it reuses a SceneLoader already in the scene, or else creates
    /// one on a new GameObject and registers it with StaticObjectsManager.
    /// </summary>
    public static SceneLoader SharedInstance {
        get {
            if (!instance) {
                SceneLoader found = FindObjectOfType<SceneLoader>();
                if (!found) {
                    instance = new GameObject(
                        "_sceneLoader").AddComponent<SceneLoader>();
                    StaticObjectsManager.AddObject(instance.CachedGameObject, false);
                }
                else {
                    instance = found;
                }
            }

            return instance;
        }
    }

    public static bool HasInstance() {
        return instance != null;
    }

    /// <summary>
    /// Because initialized is static, any SceneLoader that starts after the first one destroys its
    /// own GameObject instead of replacing the instance.
    /// </summary>
    internal void Start() {
        if (initialized) {
            Destroy(CachedGameObject);
            return;
        }

        Application.targetFrameRate = 60;
        initialized = true;
        InitializeCachePath();
        instance = this;
        StaticObjectsManager.AddObject(instance.CachedGameObject, false);
    }

    /// <summary>
    /// With UsePersistentPath the cache becomes persistentDataPath + "/Export", otherwise dataPath
    /// + "/Export"; the folder is created on first run.
    /// </summary>
    private static void InitializeCachePath() {
        string root = PlatformHelper.UsePersistentPath
            ? Application.persistentDataPath
            : Application.dataPath;
        CachePath = string.Format("{0}/{1}", root, DataFolderName);
        if (!Directory.Exists(CachePath)) {
            Directory.CreateDirectory(CachePath);
        }
    }

    /// <summary>
    /// The editor and player on the same OS share one folder name; any platform not listed falls
    /// back to "standaloneWindows".
    /// </summary>
    private static string GetPlatformFolder() {
        switch (Application.platform) {
            case RuntimePlatform.OSXEditor:
                return "standaloneMacOSX";
            case RuntimePlatform.OSXPlayer:
                return "standaloneMacOSX";
            case RuntimePlatform.WindowsPlayer:
                return "standaloneWindows";
            case RuntimePlatform.OSXDashboardPlayer:
                return "standaloneMacOSX";
            case RuntimePlatform.WindowsEditor:
                return "standaloneWindows";
            case RuntimePlatform.IPhonePlayer:
                return "ios";
            case RuntimePlatform.Android:
                return "android";
        }

        return "standaloneWindows";
    }

    /// <summary>
    /// Scene and config are resolved independently, each trying memory, then the disk cache, then
    /// the server. A memory hit fires callEvent before GetScene returns, but the coroutine paths
    /// fire later, so the two events can arrive in either order. For "Forest" on Android, the disk
    /// check looks for CachePath/android/SceneRoot_Forest.ab.
    /// </summary>
    public static void GetScene(string sceneName) {
        if (loadedBundles.ContainsKey(sceneName))
            SharedInstance.callEvent(0, Instantiate(loadedBundles[sceneName]
                .mainAsset));
        else if (File.Exists(CachePath + "/" + GetPlatformFolder() + "/SceneRoot_" +
                             sceneName +
                             ".ab"))
            SharedInstance.StartCoroutine(LoadCachedScene(sceneName

            ));
        else
            SharedInstance.StartCoroutine(DownloadScene(sceneName

            ));
        // Same three tiers as the scene, using the "_config.ab" suffix and event 1.
        if (loadedConfigs.ContainsKey(sceneName))
            SharedInstance.callEvent(1, loadedConfigs[sceneName]);
        else if (File.Exists(CachePath + "/" + GetPlatformFolder() +
                             "/SceneRoot_" +
                             sceneName +
                             "_config.ab"))
            SharedInstance.StartCoroutine(LoadCachedConfig(sceneName

            ));
        else
            SharedInstance.StartCoroutine(DownloadConfig(sceneName

            ));
    }

    private static IEnumerator LoadCachedConfig(string sceneName) {
        // Backslashes are turned into forward slashes so that a Windows cache path forms a valid
        // file URL.
        string requestUrl = string.Format("file:///{0}/{1}/SceneRoot_{2}_config.ab",
            CachePath.Replace("\\", "/"), GetPlatformFolder(), sceneName);
        Debug.Log(requestUrl);
        WWW www = new WWW(requestUrl);
        yield return www;

        if (string.IsNullOrEmpty(www.error)) {
            // The bundle's mainAsset must be a GameObject carrying a SceneConfig; only that
            // component is cached, not the bundle.
            loadedConfigs[sceneName] =
                ((GameObject)www.assetBundle.mainAsset).GetComponent<SceneConfig>();
            SharedInstance.callEvent(1, loadedConfigs[sceneName]);
        }
        else {
            SharedInstance.ReportMessageG(
                string.Format("cant load scene config {0}: {1}", sceneName, www.error), null);
        }
        www.Dispose();
    }

    private static IEnumerator LoadCachedScene(string sceneName) {
        string requestUrl = string.Format("file:///{0}/{1}/SceneRoot_{2}.ab",
            CachePath.Replace("\\", "/"), GetPlatformFolder(), sceneName);
        Debug.Log(requestUrl);
        WWW www = new WWW(requestUrl);
        yield return www;

        if (string.IsNullOrEmpty(www.error)) {
            // The bundle itself is cached, and a fresh copy of its mainAsset is instantiated on
            // every request.
            loadedBundles[sceneName] = www.assetBundle;
            SharedInstance.callEvent(0, Instantiate(loadedBundles[sceneName].mainAsset));
        }
        else {
            SharedInstance.ReportMessageG(
                string.Format("cant load scene {0}: {1}", sceneName, www.error), null);
        }
        www.Dispose();
    }

    private static IEnumerator DownloadScene(string sceneName) {
        string requestUrl = string.Format("{0}/{1}/SceneRoot_{2}.ab",
            Server, GetPlatformFolder(), sceneName);
        WWW www = new WWW(requestUrl);
        yield return www;

        if (string.IsNullOrEmpty(www.error)) {
            // Creates the platform subfolder if needed; writing the downloaded bytes there makes
            // the next GetScene for this name take the cached-file branch.
            Directory.CreateDirectory(CachePath + "/" + GetPlatformFolder());
            File.WriteAllBytes(string.Format("{0}/{1}/SceneRoot_{2}.ab",
                CachePath, GetPlatformFolder(), sceneName), www.bytes);
            loadedBundles[sceneName] = www.assetBundle;
            SharedInstance.callEvent(0, Instantiate(loadedBundles[sceneName].mainAsset));
        }
        else {
            // When the download fails, a prefab loaded through AssetLoader is used; that result is
            // not added to loadedBundles, so every later request goes back to the download.
            GameObject fallback = AssetLoader.LoadPrefab(
                string.Format("Export/SceneRoot_{0}", sceneName));
            if (fallback) {
                SharedInstance.callEvent(0, Instantiate<GameObject>(fallback));
            }
            else {
                SharedInstance.ReportMessageG(
                    string.Format("cant load scene {0}: {1}", sceneName, www.error), null);
            }
        }
        www.Dispose();
    }

    private static IEnumerator DownloadConfig(string sceneName) {
        string requestUrl = string.Format("{0}/{1}/SceneRoot_{2}_config.ab",
            Server, GetPlatformFolder(), sceneName);
        WWW www = new WWW(requestUrl);
        yield return www;

        if (string.IsNullOrEmpty(www.error)) {
            // Mirrors DownloadScene: the bytes are saved to the cache and the SceneConfig is
            // stored in loadedConfigs.
            Directory.CreateDirectory(CachePath + "/" + GetPlatformFolder());
            File.WriteAllBytes(string.Format("{0}/{1}/SceneRoot_{2}_config.ab",
                CachePath, GetPlatformFolder(), sceneName), www.bytes);
            loadedConfigs[sceneName] =
                ((GameObject)www.assetBundle.mainAsset).GetComponent<SceneConfig>();
            SharedInstance.callEvent(1, loadedConfigs[sceneName]);
        }
        else {
            GameObject fallback = AssetLoader.LoadPrefab(
                string.Format("Export/SceneRoot_{0}_config", sceneName));
            if (fallback) {
                // The fallback config is passed on without being stored in loadedConfigs, so it is
                // not reused by later calls.
                SharedInstance.callEvent(1, fallback.GetComponent<SceneConfig>());
            }
            else {
                SharedInstance.ReportMessageI(
                    string.Format("cant load scene config {0}: {1}", sceneName, www.error), null);
            }
        }
        // Runs on both the success and the failure branch, after the bytes and the bundle have
        // been taken from the request.
        www.Dispose();
    }
}
