// Stand-in for UnityEngine.AssetBundle: one zip file holding the same layout as the Resources folder (text/bytes ->
// TextAsset, .png -> Texture2D, .prefab -> GameObject). An asset is named by its entry path with or without the
// extension, or by its file name alone (case-insensitive); a folder name gives every asset under it. mainAsset is the
// first entry. Also Sprite (a rectangle of a texture) and WWW.assetBundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		readonly List<(string path, byte[] bytes)> entries = new List<(string, byte[])>();
		readonly List<Object> loaded = new List<Object>();

		public static AssetBundle LoadFromFile(string path) => File.Exists(path) ? LoadFromMemory(File.ReadAllBytes(path)) : null;

		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			var bundle = new AssetBundle();
			try
			{
				using var zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read);
				foreach (ZipArchiveEntry e in zip.Entries.Where(e => e.Name.Length > 0))
				{
					using Stream s = e.Open();
					var data = new MemoryStream();
					s.CopyTo(data);
					bundle.entries.Add((e.FullName, data.ToArray()));
				}
			}
			catch (InvalidDataException)
			{
				Debug.LogError("Failed to read data for the AssetBundle.");
				return null;
			}
			bundle.MarkAsAsset();
			return bundle;
		}

		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) => new AssetBundleCreateRequest { assetBundle = LoadFromMemory(binary), isDone = true };

		public Object mainAsset => entries.Count == 0 ? null : Track(Resources.FromBytes(entries[0].path, entries[0].bytes, typeof(Object)));

		public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));
		public Object LoadAsset(string name, Type type) => Find(name, type).FirstOrDefault();
		public AssetBundleRequest LoadAssetAsync(string name, Type type) => new AssetBundleRequest { asset = LoadAsset(name, type), isDone = true };
		public T[] LoadAssetWithSubAssets<T>(string name) where T : Object => Find(name, typeof(T)).Cast<T>().ToArray();

		IEnumerable<Object> Find(string name, Type type)
		{
			bool Named(string path) => string.Equals(path, name, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(Path.ChangeExtension(path, null), name, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(Path.GetFileNameWithoutExtension(path), name, StringComparison.OrdinalIgnoreCase)
				|| path.StartsWith(name.TrimEnd('/') + "/", StringComparison.OrdinalIgnoreCase);
			return entries.Where(e => Named(e.path)).Select(e => Track(Resources.FromBytes(e.path, e.bytes, type))).Where(a => a != null).ToList();
		}

		Object Track(Object asset)
		{
			if (asset != null) loaded.Add(asset);
			return asset;
		}

		/// <summary>Frees the bundle; with true, the assets loaded from it are destroyed too.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (Object asset in loaded) asset.destroyed = true;
			entries.Clear();
			loaded.Clear();
			destroyed = true;
		}
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
	}

	public partial class WWW
	{
		/// <summary>A bundle read from the downloaded bytes (null if they are not one).</summary>
		public AssetBundle assetBundle => AssetBundle.LoadFromMemory(bytes);
	}
}
