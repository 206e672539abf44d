/*
 * Loads and caches each atlas's sprites by path, then finds sprites in it by name, falling back to
 * AssetLoader.NoImageSprite. Textures are reference-counted by instance ID. When a texture's count
 * runs out, it is queued. A per-frame update registered by AddAtlasDisposalUpdate destroys queued
 * textures one per call and drops any atlas cached under that texture's name. Adding a reference
 * before then takes the texture back off the queue.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class SpriteFactory
{
	private static Action disposalAction;

	private static readonly Dictionary<string, Sprite[]> atlases = new Dictionary<string, Sprite[]>();
	/// <summary>
	/// Maps the texture name of an atlas's first sprite to its path, so that disposing that texture
	/// can evict the cached atlas.
	/// </summary>
	private static readonly Dictionary<string, string> atlasPathsByTexture = new Dictionary<string, string>();
	private static readonly Dictionary<int, int> textureRefCounts = new Dictionary<int, int>();
	private static readonly List<Texture> texturesToDispose = new List<Texture>();

	public SpriteFactory()
	{
	}

	public static Sprite GetSpriteFromAtlasByName(string atlasPath, string spriteName) {
		return FindSprite(LoadAtlas(atlasPath, string.Empty), spriteName);
	}

	public static Sprite GetSpriteFromAtlasByPathAndName(string atlasPath, string bundleName, string spriteName) {
		return FindSprite(LoadAtlas(atlasPath, bundleName), spriteName);
	}

	/// <summary>
	/// A cache hit ignores bundleName. Null or empty results are returned but not cached, so a
	/// later call tries the load again.
	/// </summary>
	private static Sprite[] LoadAtlas(string atlasPath, string bundleName = "") {
		if (!atlases.ContainsKey(atlasPath)) {
			Sprite[] sprites;
			if (PathValidator.IsEmpty(bundleName)) {
				sprites = AssetLoader.LoadAll<Sprite>(atlasPath);
			}
			else {
				sprites = AssetLoader.LoadAllFromBundle<Sprite>(atlasPath, bundleName);
			}
			if (sprites != null && sprites.Length > 0) {
				atlases.Add(atlasPath, sprites);
				// Only the first sprite's texture is recorded, so destroying another texture used
				// by this atlas leaves the cache entry in place.
				atlasPathsByTexture[sprites[0].texture.name] = atlasPath;
				Log("LoadAtlas " + atlasPath);
			}
			return sprites;
		}
		return atlases[atlasPath];
	}

	private static Sprite FindSprite(Sprite[] sprites, string spriteName) {
		if (sprites != null && sprites.Length > 0) {
			foreach (Sprite sprite in sprites) {
				// The first match wins, and string.Equals compares ordinally, so case matters.
				if (sprite.name.Equals(spriteName)) {
					return sprite;
				}
			}
		}
		Log("Sprite From Atlas Not Found  - " + spriteName);
		return AssetLoader.NoImageSprite;
	}

	public static Sprite CreateFullSprite(Texture2D texture)
	{
		// The sprite covers the whole texture with a centred pivot.
		return Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
	}

	public static void AddTextureReference(Texture texture) {
		if (texture == null) {
			return;
		}
		int instanceID = texture.GetInstanceID();
		if (textureRefCounts.ContainsKey(instanceID)) {
			textureRefCounts[instanceID]++;
		}
		else {
			// Revives a texture that was queued but not yet destroyed.
			if (texturesToDispose.Contains(texture)) {
				texturesToDispose.Remove(texture);
			}
			textureRefCounts.Add(instanceID, 1);
		}
		Log("AddTexture " + texture.name + " " + GetRefCountOrZeroChecked(texture));
	}

	public static void ReleaseTextureLogged(Texture texture) {
		if (texture == null) {
			return;
		}
		int instanceID = texture.GetInstanceID();
		if (textureRefCounts.ContainsKey(instanceID)) {
			// A count of 2 drops to 1, while a count of 1 is removed and the texture queued.
			// Untracked textures are ignored.
			if (textureRefCounts[instanceID] > 1) {
				textureRefCounts[instanceID]--;
			}
			else {
				textureRefCounts.Remove(instanceID);
				texturesToDispose.Add(texture);
			}
			Log("ReleaseTexture " + texture.name + " " + GetRefCountOrZeroChecked(texture));
		}
	}

	/// <summary>
	/// Returns -1 for null or untracked textures, and 0 for textures queued for disposal.
	/// </summary>
	public static int GetRefCountOrZeroChecked(Texture texture) {
		if (texture != null) {
			int instanceID = texture.GetInstanceID();
			if (textureRefCounts.ContainsKey(instanceID)) {
				return textureRefCounts[instanceID];
			}
			if (texturesToDispose.Contains(texture)) {
				return 0;
			}
		}
		return -1;
	}

	public static void AddAtlasDisposalUpdate() {
		if (disposalAction == null) {
			disposalAction = new Action(DisposeNextTexture);
		}
		Routiner.AddUpdate(disposalAction);
	}

	private static void DisposeNextTexture() {
		// Handles at most one texture per call, oldest first.
		if (texturesToDispose.Count > 0) {
			Texture texture = texturesToDispose[0];
			if (texture != null) {
				if (atlasPathsByTexture.ContainsKey(texture.name)) {
					atlases.Remove(atlasPathsByTexture[texture.name]);
					atlasPathsByTexture.Remove(texture.name);
					Log("UnloadAtlas " + texture.name);
				}
				Log("DestroyTexture " + texture.name);
				AssetLoader.DestroyAsset(texture, true);
			}
			// Runs even when the entry tests null, so a destroyed texture cannot block the queue.
			texturesToDispose.Remove(texture);
		}
	}

	private static void Log(string message) {
	}

	/// <summary>
	/// Thin aliases. The three-argument FromAtlas overloads take bundleName first, while the method
	/// they forward to takes atlasPath first.
	/// </summary>
	public static Sprite FromTexture(Texture2D texture) { return CreateFullSprite(texture); }
	public static Sprite FromTexture2(Texture2D texture) { return CreateFullSprite(texture); }
	public static Sprite FromTexture3(Texture2D texture) { return CreateFullSprite(texture); }
	public static Sprite FromTexture4(Texture2D texture) { return CreateFullSprite(texture); }
	public static Sprite FromTexture5(Texture2D texture) { return CreateFullSprite(texture); }
	public static Sprite FromAtlas(string atlasPath, string spriteName) { return GetSpriteFromAtlasByName(atlasPath, spriteName); }
	public static Sprite FromAtlas3(string atlasPath, string spriteName) { return GetSpriteFromAtlasByName(atlasPath, spriteName); }
	public static Sprite FromAtlas(string bundleName, string atlasPath, string spriteName) { return GetSpriteFromAtlasByPathAndName(atlasPath, bundleName, spriteName); }
	public static Sprite FromAtlas2(string bundleName, string atlasPath, string spriteName) { return GetSpriteFromAtlasByPathAndName(atlasPath, bundleName, spriteName); }
}
