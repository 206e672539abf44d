/*
 * Loads assets for the game by logical path and turns them into textures, sprites, text, bytes,
 * JSON objects, audio clips and prefab instances. Each single-asset load builds a path through the
 * IResourceLocator helpers and hands it to LoadObject, which asks the asset-bundle cache first and
 * the ResourceManager second, taking the first non-null result. Texture and sprite loads replace a
 * missing asset with a placeholder sprite that is loaded once and shared through one static cache.
 * Release and destroy helpers either destroy objects directly or hand them back to
 * ResourceManager, and the cleanup methods clear the bundle cache hooks before the resource side.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Static facade over two asset sources, an asset-bundle cache and the ResourceManager; no instance
/// state is used, so every member can be called without creating an object.
/// </summary>
public class AssetLoader : IResourceLocator
{
    /// <summary>
    /// Placeholder sprite shared by NoImageSprite and every GetNoImageSprite variant; whichever
    /// variant runs first fills it, so later calls return that sprite even if their own settings
    /// path differs.
    /// </summary>
    private static Sprite cachedNoImageSprite;
    public static AudioClip LoadAudioAtPath3(string path)
    {
        // Null when neither the bundle cache nor the resources hold a clip; LoadObject has already
        // logged the missing path.
        AudioClip result = LoadAtPath<AudioClip>(path);
        return result;
    }
    public static void CollectGarbage4()
    {
        // Waiting for finalizers after the collection lets finalizable objects run their cleanup,
        // although their memory is only reclaimed by a later collection.
        GC.Collect();
        GC.WaitForPendingFinalizers();
    }
    public static void CollectGarbage3()
    {
        GC.Collect();
        GC.WaitForPendingFinalizers();
    }
    public static void CollectGarbage()
    {
        GC.Collect();
        GC.WaitForPendingFinalizers();
    }
    public static void CollectGarbage2()
    {
        GC.Collect();
        GC.WaitForPendingFinalizers();
    }
    public static byte[] LoadBytesAtPath(string path)
    {
        // A missing asset yields null rather than an empty array, so callers must check before
        // reading the length.
        TextAsset text = LoadAtPath<TextAsset>(path);
        return (null == text) ? null : text.bytes;
    }
    public static byte[] LoadBytes3(string folder, string fileName = "")
    {
        TextAsset text = Load<TextAsset>(folder, fileName);
        return (null == text) ? null : text.bytes;
    }
    public static string LoadText(string folder, string fileName = "")
    {
        TextAsset text = Load<TextAsset>(folder, fileName);
        return (null == text) ? null : text.text;
    }
    public static string LoadText2(string folder, string fileName = "")
    {
        TextAsset text = Load<TextAsset>(folder, fileName);
        return (null == text) ? null : text.text;
    }
    public static Texture2D NoImageTexture
    {
        get
        {
            // Goes through the lazily cached sprite, so the first read of this property triggers
            // the placeholder load.
            return NoImageSprite.texture;
        }
    }
    public static Texture2D GetNoImageTexture()
    {
        return NoImageSprite.texture;
    }
    public static Sprite NoImageSprite
    {
        get
        {
            // Sprite uses Unity's overloaded equality, so a destroyed cached sprite also counts as
            // null and is loaded again.
            if (null == cachedNoImageSprite)
            {
                cachedNoImageSprite = LoadAtPath<Sprite>(InternalSettings.NoImageTexture);
            }
            return cachedNoImageSprite;
        }
    }
    public static GameObject CreateInstance(string folder, string fileName = "")
    {
        GameObject obj = LoadPrefab2(folder, fileName);
        // A null prefab, from a failed load, gives back null instead of throwing.
        return InstantiateWithoutCloneSuffix(obj);
    }
    public static GameObject CreateInstanceAtPath(string path)
    {
        GameObject obj = LoadPrefabAtPath(path);
        return InstantiateWithoutCloneSuffix(obj);
    }
    public static GameObject CreateInstanceAtPath2(string path)
    {
        GameObject obj = LoadPrefabAtPath(path);
        return InstantiateWithoutCloneSuffix(obj);
    }
    public static Sprite CreateSprite(string folder, string fileName = "")
    {
        Texture2D tex = LoadTexture(folder, fileName);
        // LoadTexture already swaps a missing texture for the placeholder, so the factory receives
        // the no-image texture rather than null when the file is absent.
        return SpriteFactory.FromTexture(tex);
    }
    public static Sprite CreateSprite3(string folder, string fileName = "")
    {
        Texture2D tex = LoadTexture(folder, fileName);
        return SpriteFactory.FromTexture3(tex);
    }
    public static Sprite GetAtlasSprite(string atlas, string spriteName)
    {
        return SpriteFactory.FromAtlas(atlas, spriteName);
    }
    public static Sprite GetAtlasSprite3(string bundle, string atlas, string spriteName)
    {
        return SpriteFactory.FromAtlas2(bundle, atlas, spriteName);
    }
    public static Sprite GetAtlasSprite(string bundle, string atlas, string spriteName)
    {
        return SpriteFactory.FromAtlas(bundle, atlas, spriteName);
    }
    public static Sprite GetAtlasSprite2(string bundle, string atlas, string spriteName)
    {
        return SpriteFactory.FromAtlas2(bundle, atlas, spriteName);
    }
    public static Sprite GetAtlasSprite4(string atlas, string spriteName)
    {
        return SpriteFactory.FromAtlas3(atlas, spriteName);
    }
    public static Sprite CreateSpriteAtPath2(string path)
    {
        Texture2D tex = LoadTextureAtPath3(path);
        return SpriteFactory.FromTexture4(tex);
    }
    public static Sprite CreateSprite4(string folder, string fileName = "")
    {
        Texture2D tex = LoadTexture2(folder, fileName);
        return SpriteFactory.FromTexture4(tex);
    }
    public static Sprite CreateSprite2(string folder, string fileName = "")
    {
        Texture2D tex = LoadTexture(folder, fileName);
        return SpriteFactory.FromTexture2(tex);
    }
    public static Sprite CreateSpriteAtPath(string path)
    {
        Texture2D tex = LoadTextureAtPath(path);
        return SpriteFactory.FromTexture2(tex);
    }
    public static Sprite CreateSpriteAtPath3(string path)
    {
        Texture2D tex = LoadTextureAtPath3(path);
        return SpriteFactory.FromTexture5(tex);
    }
    public static void DestroyObject(Object pObject, bool pDestroy = true)
    {
        try
        {
            if (!pDestroy)
            {
                // Destroy defers removal to the end of the current frame, so the object is still
                // usable for the rest of this frame.
                Object.Destroy(pObject);
            }
            else
            {
                // The default path destroys at once, so any reference held by the caller becomes a
                // destroyed object immediately.
                Object.DestroyImmediate(pObject);
            }
        }
        catch (Exception ex)
        {
            // Failures are logged and swallowed, so callers never see an exception from a destroy
            // request.
            Debug.LogException(ex);
        }
    }
    public static void DestroyObject2(Object pObject, bool pDestroy = true)
    {
        try
        {
            if (!pDestroy)
            {
                Object.Destroy(pObject);
            }
            else
            {
                Object.DestroyImmediate(pObject);
            }
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }
    public static void DestroyObject4(Object pObject, bool pDestroy = true)
    {
        try
        {
            if (!pDestroy)
            {
                Object.Destroy(pObject);
            }
            else
            {
                Object.DestroyImmediate(pObject);
            }
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }
    public static void DestroyObject3(Object pObject, bool pDestroy = true)
    {
        try
        {
            if (!pDestroy)
            {
                Object.Destroy(pObject);
            }
            else
            {
                Object.DestroyImmediate(pObject);
            }
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }
    public static void ReleaseObject(Object pObject, bool pDestroy = true)
    {
        // Unity's null check also treats already destroyed objects as null, which skips releasing
        // them twice.
        if (null == pObject)
        {
            return;
        }
        // Instance IDs of 1 or below are destroyed here; higher IDs go to ResourceManager, which
        // decides how to release them.
        if (pObject.GetInstanceID() <= 1)
        {
            DestroyObject2(pObject, pDestroy);
        }
        else
        {
            ResourceManager.ReleaseObject6(pObject, pDestroy);
        }
    }
    public static void ReleaseObject2(Object pObject, bool pDestroy = true)
    {
        if (null == pObject)
        {
            return;
        }
        if (pObject.GetInstanceID() <= 1)
        {
            DestroyObject5(pObject, pDestroy);
        }
        else
        {
            ResourceManager.ReleaseObject6(pObject, pDestroy);
        }
    }
    public static void ReleaseObject3(Object pObject, bool pDestroy = true)
    {
        if (null == pObject)
        {
            return;
        }
        // The threshold here is 0, not 1: an object with instance ID 1 goes to ResourceManager in
        // this variant but is destroyed directly by ReleaseObject.
        if (pObject.GetInstanceID() <= 0)
        {
            DestroyObject4(pObject, pDestroy);
        }
        else
        {
            ResourceManager.ReleaseObject9(pObject, pDestroy);
        }
    }
    public static void DestroyObject5(Object pObject, bool pDestroy = true)
    {
        try
        {
            if (!pDestroy)
            {
                Object.Destroy(pObject);
            }
            else
            {
                Object.DestroyImmediate(pObject);
            }
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }
    public static Texture2D GetNoImageTexture2()
    {
        return GetNoImageSprite3().texture;
    }
    public static Texture2D LoadTexture2(string folder, string fileName = "")
    {
        Texture2D pEntry = Load<Texture2D>(folder, fileName);
        // The fallback argument is evaluated before the call, so the placeholder sprite is loaded
        // on the first call even when the texture itself is found.
        return WithFallback(pEntry, NoImageTexture);
    }
    public static Texture2D LoadTexture(string folder, string fileName = "")
    {
        Texture2D pEntry = Load<Texture2D>(folder, fileName);
        return WithFallback(pEntry, NoImageTexture);
    }
    public static Texture2D LoadTextureAtPath5(string path)
    {
        Texture2D pEntry = LoadAtPath<Texture2D>(path);
        // Uses the placeholder reached through GetNoImageSprite3; if another variant filled the
        // shared cache first, that sprite's texture is returned instead.
        return WithFallback(pEntry, GetNoImageTexture2());
    }
    public static Texture2D LoadTextureAtPath(string path)
    {
        Texture2D pEntry = LoadAtPath<Texture2D>(path);
        return WithFallback(pEntry, NoImageTexture);
    }
    public static Texture2D LoadTextureAtPath2(string path)
    {
        Texture2D pEntry = LoadAtPath<Texture2D>(path);
        return WithFallback(pEntry, NoImageTexture);
    }
    public static Texture2D LoadTextureAtPath3(string path)
    {
        Texture2D pEntry = LoadAtPath<Texture2D>(path);
        return WithFallback(pEntry, GetNoImageTexture());
    }
    public static Texture2D LoadTextureAtPath4(string path)
    {
        Texture2D pEntry = LoadAtPath<Texture2D>(path);
        return WithFallback(pEntry, GetNoImageTexture());
    }
    public static T LoadJson<T>(string folder, string fileName = "") where T : class
    {
        // Reads the asset's text through LoadText, so a missing file reaches ParseJson as null.
        string value = LoadText(folder, fileName);
        return ParseJson<T>(value);
    }
    public static T LoadJsonAtPath<T>(string path) where T : class
    {
        string value = LoadTextAtPath(path);
        return ParseJson<T>(value);
    }
    /// <summary>
    /// The class constraint lets null stand for every failure: no text, empty text, or text that
    /// fails to deserialize.
    /// </summary>
    private static T ParseJson<T>(string json) where T : class
    {
        // Empty or missing text returns null without calling the deserializer, so nothing is
        // logged for this case.
        if (!PathValidator.IsNullOrEmpty(json))
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (Exception ex)
            {
                // Only the exception message is logged; the stack trace and the input text are
                // dropped, and the caller just gets null.
                Debug.LogError("Error GetLoadJson [" + ex.Message + "]");
            }
        }
        return null;
    }
    public static Sprite LoadSpriteAtPath2(string path)
    {
        Sprite pEntry = LoadAtPath<Sprite>(path);
        return WithFallback(pEntry, GetNoImageSprite());
    }
    public static AudioClip LoadAudio(string folder, string fileName = "")
    {
        AudioClip result = Load<AudioClip>(folder, fileName);
        return result;
    }
    public static AudioClip LoadAudioAtPath(string path)
    {
        AudioClip result = LoadAtPath<AudioClip>(path);
        return result;
    }
    public static GameObject CreateInstance2(string folder, string fileName = "")
    {
        GameObject obj = LoadPrefab4(folder, fileName);
        // Prefabs whose name contains "-zipping" lose that text in the copy, along with Unity's
        // usual "(Clone)" suffix only if it is stripped elsewhere; here only "-zipping" is
        // removed.
        return InstantiateWithoutZipSuffix(obj);
    }
    public static GameObject CreateInstanceAtPath4(string path)
    {
        GameObject obj = LoadPrefabAtPath2(path);
        return InstantiateWithoutBuildNotice(obj);
    }
    public static GameObject CreateInstance4(string folder, string fileName = "")
    {
        GameObject obj = LoadPrefab3(folder, fileName);
        return InstantiateWithoutZipSuffix(obj);
    }
    public static GameObject LoadPrefab(string folder, string fileName = "")
    {
        GameObject result = Load<GameObject>(folder, fileName);
        return result;
    }
    public static GameObject LoadPrefab2(string folder, string fileName = "")
    {
        GameObject result = Load<GameObject>(folder, fileName);
        return result;
    }
    public static GameObject LoadPrefab3(string folder, string fileName = "")
    {
        GameObject result = Load<GameObject>(folder, fileName);
        return result;
    }
    public static GameObject LoadPrefab5(string folder, string fileName = "")
    {
        GameObject result = Load<GameObject>(folder, fileName);
        return result;
    }
    public static GameObject LoadPrefabAtPath(string path)
    {
        GameObject result = LoadAtPath<GameObject>(path);
        return result;
    }
    public static GameObject LoadPrefabAtPath2(string path)
    {
        GameObject result = LoadAtPath<GameObject>(path);
        return result;
    }
    public static GameObject CreateInstance3(string folder, string fileName = "")
    {
        GameObject obj = LoadPrefab4(folder, fileName);
        return InstantiateWithoutZipSuffix(obj);
    }
    public static GameObject CreateInstanceAtPath3(string path)
    {
        GameObject obj = LoadPrefabAtPath2(path);
        return InstantiateWithoutZipSuffix(obj);
    }
    /// <summary>
    /// CombinePath joins the folder and file name; the empty default lets a caller pass a full
    /// relative path as the folder alone.
    /// </summary>
    public static T Load<T>(string folder, string fileName = "") where T : Object
    {
        // All single-asset loads in this class funnel through here or LoadAtPath, so the
        // bundle-then-resources order and the error log apply to every one of them.
        return LoadObject<T>(IResourceLocator.CombinePath(folder, fileName));
    }
    public static T LoadAtPath<T>(string path) where T : Object
    {
        // ResolvePath adjusts a full path instead of joining two parts; the lookup order
        // afterwards is the same as for Load.
        return LoadObject<T>(IResourceLocator.ResolvePath(path));
    }
    public static T[] LoadAll<T>(string folder, string fileName = "") where T : Object
    {
        // Returns every asset found at the path, including sub-assets when the bundle has them, or
        // null when neither source finds anything.
        return LoadObjects<T>(IResourceLocator.CombinePath(folder, fileName));
    }
    public static T[] LoadAllAtPath<T>(string path) where T : Object
    {
        return LoadObjects<T>(IResourceLocator.ResolvePath(path));
    }
    public static string LoadText3(string folder, string fileName = "")
    {
        TextAsset text = Load<TextAsset>(folder, fileName);
        return (null == text) ? null : text.text;
    }
    public static string LoadTextAtPath(string path)
    {
        TextAsset text = LoadAtPath<TextAsset>(path);
        return (null == text) ? null : text.text;
    }
    public static byte[] LoadBytes(string folder, string fileName = "")
    {
        TextAsset text = Load<TextAsset>(folder, fileName);
        return (null == text) ? null : text.bytes;
    }
    public static byte[] LoadBytesAtPath2(string path)
    {
        TextAsset text = LoadAtPath<TextAsset>(path);
        return (null == text) ? null : text.bytes;
    }
    public static Sprite GetNoImageSprite4()
    {
        // Shares cachedNoImageSprite with the other variants; only a null or destroyed cache
        // triggers a load from this variant's own settings path.
        if (null == cachedNoImageSprite)
        {
            cachedNoImageSprite = LoadAtPath<Sprite>(InternalSettings.GetNoImageTexturePath2());
        }
        return cachedNoImageSprite;
    }
    public static Sprite GetNoImageSprite()
    {
        if (null == cachedNoImageSprite)
        {
            cachedNoImageSprite = LoadAtPath<Sprite>(InternalSettings.GetNoImageTexturePath());
        }
        return cachedNoImageSprite;
    }
    public static Sprite GetNoImageSprite2()
    {
        if (null == cachedNoImageSprite)
        {
            cachedNoImageSprite = LoadAtPath<Sprite>(InternalSettings.NoImageTexture);
        }
        return cachedNoImageSprite;
    }
    public static Sprite GetNoImageSprite3()
    {
        if (null == cachedNoImageSprite)
        {
            cachedNoImageSprite = LoadAtPath<Sprite>(InternalSettings.GetNoImageTexturePath3());
        }
        return cachedNoImageSprite;
    }

    public static AudioClip LoadAudio2(string folder, string fileName = "")
    {
        AudioClip result = Load<AudioClip>(folder, fileName);
        return result;
    }
    public static AudioClip LoadAudio3(string folder, string fileName = "")
    {
        AudioClip result = Load<AudioClip>(folder, fileName);
        return result;
    }
    public static byte[] LoadBytes2(string folder, string fileName = "")
    {
        TextAsset text = Load<TextAsset>(folder, fileName);
        return (null == text) ? null : text.bytes;
    }
    public static AudioClip LoadAudio4(string folder, string fileName = "")
    {
        AudioClip result = Load<AudioClip>(folder, fileName);
        return result;
    }
    public static AudioClip LoadAudioAtPath2(string path)
    {
        AudioClip result = LoadAtPath<AudioClip>(path);
        return result;
    }
    public static GameObject CreateInstance5(string folder, string fileName = "")
    {
        GameObject obj = LoadPrefab3(folder, fileName);
        return InstantiateWithoutBuildNotice(obj);
    }
    public static GameObject CreateInstance6(string folder, string fileName = "")
    {
        GameObject obj = LoadPrefab5(folder, fileName);
        return InstantiateWithoutBuildNotice(obj);
    }
    public static GameObject CreateInstanceAtPath5(string path)
    {
        GameObject obj = LoadPrefabAtPath2(path);
        return InstantiateWithoutBuildNotice(obj);
    }
    public static GameObject LoadPrefab4(string folder, string fileName = "")
    {
        GameObject result = Load<GameObject>(folder, fileName);
        return result;
    }
    private static GameObject InstantiateWithoutZipSuffix(GameObject prefab)
    {
        if (null != prefab)
        {
            var gameObject = Object.Instantiate(prefab);
            // Replace strips every occurrence anywhere in the name, so a prefab named
            // "Box-zipping" gives an instance named "Box".
            gameObject.name = gameObject.name.Replace("-zipping", string.Empty);
            return gameObject;
        }
        return null;
    }
    private static GameObject InstantiateWithoutCloneSuffix(GameObject prefab)
    {
        if (null != prefab)
        {
            var gameObject = Object.Instantiate(prefab);
            // Unity names copies after the source plus "(Clone)", for example "Enemy(Clone)",
            // which becomes "Enemy" here.
            gameObject.name = gameObject.name.Replace("(Clone)", string.Empty);
            return gameObject;
        }
        return null;
    }
    private static GameObject InstantiateWithoutBuildNotice(GameObject prefab)
    {
        if (null != prefab)
        {
            var gameObject = Object.Instantiate(prefab);
            // Removes this notice text from the copy's name wherever it appears; names without it
            // are left unchanged.
            gameObject.name = gameObject.name.Replace("Disabled in WebPlayer & Samsung Smart TV Builds!", string.Empty);
            return gameObject;
        }
        return null;
    }
    public static string ReadTextOrLoad(string path, string fallbackFolder, string fallbackFileName = "")
    {
        // A file on disk takes priority; only a null or empty read falls back to the packaged text
        // asset, so an existing but empty file still loads the fallback.
        string value = FileHelper.ReadText(path);
        return (!PathValidator.IsNullOrEmpty(value)) ? value : LoadText(fallbackFolder, fallbackFileName);
    }
    public static string LoadTextAtPath2(string path)
    {
        TextAsset text = LoadAtPath<TextAsset>(path);
        return (null == text) ? null : text.text;
    }
    public static string LoadTextAtPath3(string path)
    {
        TextAsset text = LoadAtPath<TextAsset>(path);
        return (null == text) ? null : text.text;
    }
    public static string LoadTextAtPath4(string path)
    {
        TextAsset text = LoadAtPath<TextAsset>(path);
        return (null == text) ? null : text.text;
    }
    public static byte[] LoadBytesAtPath3(string path)
    {
        TextAsset text = LoadAtPath<TextAsset>(path);
        return (null == text) ? null : text.bytes;
    }
    public static Sprite LoadSprite(string folder, string fileName = "")
    {
        Sprite pEntry = Load<Sprite>(folder, fileName);
        // Falls back only when the load returns a null reference; the placeholder sprite is also
        // what LoadObject's "Not Found" log leads to.
        return WithFallback(pEntry, NoImageSprite);
    }
    public static Sprite LoadSpriteAtPath(string path)
    {
        Sprite pEntry = LoadAtPath<Sprite>(path);
        return WithFallback(pEntry, NoImageSprite);
    }
    public static Sprite LoadSprite2(string folder, string fileName = "")
    {
        Sprite pEntry = Load<Sprite>(folder, fileName);
        return WithFallback(pEntry, GetNoImageSprite());
    }
    public static Sprite LoadSpriteAtPath3(string path)
    {
        Sprite pEntry = LoadAtPath<Sprite>(path);
        return WithFallback(pEntry, GetNoImageSprite());
    }
    public static Sprite LoadSpriteAtPath4(string path)
    {
        Sprite pEntry = LoadAtPath<Sprite>(path);
        return WithFallback(pEntry, GetNoImageSprite());
    }
    public static Sprite LoadSpriteAtPath5(string path)
    {
        Sprite pEntry = LoadAtPath<Sprite>(path);
        // The placeholder comes from GetNoImageSprite3, but the shared cache means it may be the
        // sprite loaded by a different variant's path.
        return WithFallback(pEntry, GetNoImageSprite3());
    }
    private static T LoadObject<T>(string path) where T : Object
    {
        // Bundles are asked first; resources are only queried when the bundle lookup returns null,
        // so a bundle copy shadows a resource with the same path.
        T val = FirstResult<T, string>(path, LoadFromBundle<T>, LoadFromResources<T>);
        if (null == val)
        {
            // The error is logged once per failed call, after both sources have been tried, and
            // the null is still returned to the caller.
            Debug.LogError("LoadObject Not Found - " + path);
        }
        return val;
    }
    /// <summary>
    /// Calls each loader in order and stops at the first non-null result; with no loaders, or all
    /// returning null, it returns default, which is null for the reference types used here.
    /// </summary>
    private static TResult FirstResult<TResult, Arg>(Arg arg, params Func<Arg, TResult>[] loaders)
    {
        Func<Arg, TResult>[] array = loaders;
        foreach (Func<Arg, TResult> func in array)
        {
            TResult val = func(arg);
            // In this generic method the comparison is a plain reference check, not Unity's
            // overloaded equality, so any non-null reference ends the search.
            if (val != null)
            {
                return val;
            }
        }
        return default(TResult);
    }
    private static T[] LoadObjects<T>(string path) where T : Object
    {
        // Same order as LoadObject: an array from the bundle wins, even if it has no elements,
        // because only a null array moves on to resources.
        T[] array = FirstResult<T[], string>(path, LoadAllFromBundle<T>, LoadAllFromResources<T>);
        if (null == array)
        {
            Debug.LogError("LoadObject Not Found - " + path);
        }
        return array;
    }
    private static T[] LoadAllFromResources<T>(string path) where T : Object
    {
        return ResourceManager.LoadAllResources<T>(path);
    }
    private static T LoadFromResources<T>(string path) where T : Object
    {
        return ResourceManager.LoadResource<T>(path);
    }
    private static T[] LoadAllFromBundle<T>(string path) where T : Object
    {
        // Loads the asset with its sub-assets, such as the sprites sliced from one texture.
        return BundleCacheManager.LoadAssetsWithSubAssets<T>(path);
    }
    private static T LoadFromBundle<T>(string path) where T : Object
    {
        return BundleCacheManager.LoadAssetOfType<T>(path);
    }
    private static T WithFallback<T>(T value, T fallback = default(T)) where T : Object
    {
        T result = value;
        // The cast to object forces a reference check, so only a truly null value is replaced; a
        // destroyed but still referenced object is returned as it is.
        if ((object)value == null)
        {
            result = fallback;
        }
        return result;
    }
    public static void CollectUnusedAssets()
    {
        // The bundle cache hook runs before ResourceManager's unused-asset collection in each of
        // these variants.
        BundleCacheManager.NoOpHookThirteen();
        ResourceManager.CollectUnusedAssets9();
    }
    public static void CollectUnusedAssets2()
    {
        BundleCacheManager.NoOpHookEight();
        ResourceManager.CollectUnusedAssets14();
    }
    public static void CollectUnusedAssets3()
    {
        BundleCacheManager.NoOpHookEight();
        ResourceManager.CollectUnusedAssets19();
    }
    public static T[] LoadAllFromBundle<T>(string atlasPath, string bundleName) where T : Object
    {
        // The bundle must already be known to the cache under this key; if it is not, null is
        // returned without logging, unlike LoadObjects.
        AssetBundle bundle = BundleCacheManager.LoadBundleByKey(bundleName);
        // Here the atlas path names an asset inside the bundle, so the result holds the atlas and
        // its sub-assets, for example each sliced sprite.
        return (null == bundle) ? null : bundle.LoadAssetWithSubAssets<T>(atlasPath);
    }
    /// <summary>
    /// With the default argument the texture is destroyed immediately through DestroyObject, and
    /// any exception is only logged.
    /// </summary>
    public static void DestroyAsset(Texture texture, bool pDestroy = true) { DestroyObject(texture, pDestroy); }
}
