/*
 * Wraps Unity's Resources API in static helpers for loading assets by path and releasing them. The
 * load helpers first cut a path down to the part after its last "resources/" folder, then pass it
 * to Resources.Load or Resources.LoadAll. Each ReleaseObject variant sends GameObjects to one of
 * the AssetLoader destroy methods, passing the immediate flag through, and unloads any other
 * object with Resources.UnloadAsset. The variants differ only in which AssetLoader method they
 * call. Every CollectUnusedAssets variant makes the same single Resources.UnloadUnusedAssets call.
 */
using UnityEngine; using System.Collections; 
public class ResourceManager {
	/// <summary>
	/// Resources.UnloadUnusedAssets returns an AsyncOperation that is discarded here, so unloading
	/// may still be running when this returns, and callers have nothing to wait on.
	/// </summary>
	public static void CollectUnusedAssets1() {
		Resources.UnloadUnusedAssets (); }
	public static void CollectUnusedAssets2() {
		Resources.UnloadUnusedAssets (); }
	/// <summary>
	/// GameObjects are split off because Resources.UnloadAsset works only on individual assets, not
	/// GameObjects. The immediate flag reaches only the AssetLoader call and has no effect on other
	/// assets.
	/// </summary>
	public static void ReleaseObject1(Object obj, bool immediate=true) {
		if (obj is GameObject) {
			AssetLoader.DestroyObject(obj,immediate); }
		else { Resources.UnloadAsset (obj); } }
	public static void ReleaseObject2(Object obj, bool immediate=true) {
		if (obj is GameObject) {
			AssetLoader.DestroyObject2(obj,immediate); }
		else { Resources.UnloadAsset (obj); } }
	public static void ReleaseObject3(Object obj, bool immediate=true) {
		if (obj is GameObject) {
			AssetLoader.DestroyObject3(obj,immediate); }
		else { Resources.UnloadAsset (obj); } }
	public static void CollectUnusedAssets3() {
		Resources.UnloadUnusedAssets (); }
	public static void CollectUnusedAssets4() {
		Resources.UnloadUnusedAssets (); }
	public static void ReleaseObject4(Object obj, bool immediate=true) {
		if (obj is GameObject) {
			AssetLoader.DestroyObject4(obj,immediate); }
		else { Resources.UnloadAsset (obj); } }
	public static void CollectUnusedAssets5() {
		Resources.UnloadUnusedAssets (); }
  public static void CollectUnusedAssets6()
  {
    Resources.UnloadUnusedAssets();
  }
  public static void CollectUnusedAssets7()
  {
    Resources.UnloadUnusedAssets();
  }
	public static void CollectUnusedAssets8() {
		Resources.UnloadUnusedAssets (); }
	public static void ReleaseObject5(Object obj, bool immediate=true) {
		if (obj is GameObject) {
			AssetLoader.DestroyObject3(obj,immediate); }
		else { Resources.UnloadAsset (obj); } }
  public static void CollectUnusedAssets9()
  {
    Resources.UnloadUnusedAssets();
  }
  /// <summary>
  /// Turns a path containing a Resources folder into the folder-relative form Resources.Load
  /// expects. A path without "resources/" comes back untouched, so it must already be relative. A
  /// null path throws at LastIndexOf.
  /// </summary>
  private static string NormalizeResourcePath(string path)
  {
    string marker = "resources/";
    // OrdinalIgnoreCase matches "Resources/" or "resources/", and LastIndexOf picks the innermost
    // folder, so in "a/Resources/b/resources/c.png" the kept text starts at "c.png".
    int index = path.LastIndexOf(marker, System.StringComparison.OrdinalIgnoreCase);
    if (index > -1)
    {
      // Skips the 10-character marker: for "Assets/Resources/ui/icon.png", the match at 7 becomes
      // 17, the start of "ui".
      index += marker.Length;
      // The value from IResourceLocator.IndexOfLastDot is used as a Substring length counted from
      // index, not as a position, so it must not exceed path.Length minus index or Substring
      // throws.
      int length = IResourceLocator.IndexOfLastDot(path, index);
      return path.Substring(index, length);
    }
    return path;
  }
  /// <summary>
  /// Resources.Load returns null when no asset of type T exists at the normalized path, and that
  /// null is passed straight back.
  /// </summary>
  public static T LoadResource<T>(string path) where T : UnityEngine.Object
  {
    path = NormalizeResourcePath(path);
    return Resources.Load<T>(path);
  }
  public static void CollectUnusedAssets10()
  {
    Resources.UnloadUnusedAssets();
  }
	public static void ReleaseObject6(Object obj, bool immediate=true) {
		if (obj is GameObject) {
			AssetLoader.DestroyObject5(obj,immediate); }
		else { Resources.UnloadAsset (obj); } }
  public static void CollectUnusedAssets11()
  {
    Resources.UnloadUnusedAssets();
  }
	public static void ReleaseObject7(Object obj, bool immediate=true) {
		if (obj is GameObject) {
			AssetLoader.DestroyObject5(obj,immediate); }
		else { Resources.UnloadAsset (obj); } }
	public static void ReleaseObject8(Object obj, bool immediate=true) {
		if (obj is GameObject) {
			AssetLoader.DestroyObject(obj,immediate); }
		else { Resources.UnloadAsset (obj); } }
	public static void CollectUnusedAssets12() {
		Resources.UnloadUnusedAssets (); }
	public static void ReleaseObject9(Object obj, bool immediate=true) {
		if (obj is GameObject) {
			AssetLoader.DestroyObject3(obj,immediate); }
		else { Resources.UnloadAsset (obj); } }
	public static void ReleaseObject10(Object obj, bool immediate=true) {
		if (obj is GameObject) {
			AssetLoader.DestroyObject4(obj,immediate); }
		else { Resources.UnloadAsset (obj); } }
	public static void CollectUnusedAssets13() {
		Resources.UnloadUnusedAssets (); }
	public static void ReleaseObject11(Object obj, bool immediate=true) {
		if (obj is GameObject) {
			AssetLoader.DestroyObject3(obj,immediate); }
		else { Resources.UnloadAsset (obj); } }
	public static void ReleaseObject12(Object obj, bool immediate=true) {
		if (obj is GameObject) {
			AssetLoader.DestroyObject5(obj,immediate); }
		else { Resources.UnloadAsset (obj); } }
	public static void ReleaseObject13(Object obj, bool immediate=true) {
		if (obj is GameObject) {
			AssetLoader.DestroyObject2(obj,immediate); }
		else { Resources.UnloadAsset (obj); } }
  /// <summary>
  /// Uses the same normalization as LoadResource. Resources.LoadAll returns every T at that folder
  /// or file path, or an empty array when nothing matches.
  /// </summary>
  public static T[] LoadAllResources<T>(string path) where T : UnityEngine.Object
  {
    path = NormalizeResourcePath(path);
    return Resources.LoadAll<T>(path);
  }
  public static void CollectUnusedAssets14()
  {
    Resources.UnloadUnusedAssets();
  }
	public static void ReleaseObject14(Object obj, bool immediate=true) {
		if (obj is GameObject) {
			AssetLoader.DestroyObject4(obj,immediate); }
		else { Resources.UnloadAsset (obj); } }
  public static void CollectUnusedAssets15()
  {
    Resources.UnloadUnusedAssets();
  }
  public static void CollectUnusedAssets16()
  {
    Resources.UnloadUnusedAssets();
  }
  public static void CollectUnusedAssets17()
  {
    Resources.UnloadUnusedAssets();
  }
	public static void ReleaseObject15(Object obj, bool immediate=true) {
		if (obj is GameObject) {
			AssetLoader.DestroyObject5(obj,immediate); }
		else { Resources.UnloadAsset (obj); } }
	public static void CollectUnusedAssets18() {
		Resources.UnloadUnusedAssets (); }
  public static void CollectUnusedAssets19()
  {
    Resources.UnloadUnusedAssets();
  }
	public static void ReleaseObject16(Object obj, bool immediate=true) {
		if (obj is GameObject) {
			AssetLoader.DestroyObject(obj,immediate); }
		else { Resources.UnloadAsset (obj); } }
	public static void ReleaseObject17(Object obj, bool immediate=true) {
		if (obj is GameObject) {
			AssetLoader.DestroyObject5(obj,immediate); }
		else { Resources.UnloadAsset (obj); } }
	public static void ReleaseObject18(Object obj, bool immediate=true) {
		if (obj is GameObject) {
			AssetLoader.DestroyObject3(obj,immediate); }
		else { Resources.UnloadAsset (obj); } }
	/// <summary>
	/// As in every variant, a null obj fails the GameObject test and goes to Resources.UnloadAsset.
	/// </summary>
	public static void ReleaseObject19(Object obj, bool immediate=true) {
		if (obj is GameObject) {
			AssetLoader.DestroyObject2(obj,immediate); }
		else { Resources.UnloadAsset (obj); } }
}
