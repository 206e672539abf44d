// Stand-in for UnityEngine.Resources: assets are files in a folder (Resources.Root). Text and bytes load as TextAsset,
// .png/.jpg as Texture2D (or, asked for a Sprite, a sprite of the whole texture), .wav/.ogg/.mp3 as AudioClip,
// .prefab as a GameObject built from a text list of component type names (one per line).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object Load(string path, Type systemTypeInstance)
		{
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string stem = Path.GetFileName(path);
			return Directory.GetFiles(dir)
				.Where(f => Path.GetFileNameWithoutExtension(f) == stem)
				.Select(f => LoadFile(f, systemTypeInstance))
				.FirstOrDefault(a => a != null);
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			string dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return new T[0];
			return Directory.GetFiles(dir).Select(f => LoadFile(f, typeof(T))).OfType<T>().ToArray();
		}

		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };

		internal static Object LoadFile(string file, Type type) => FromBytes(Path.GetFileName(file), File.ReadAllBytes(file), type);

		internal static Object FromBytes(string fileName, byte[] bytes, Type type)
		{
			string ext = Path.GetExtension(fileName).ToLowerInvariant();
			Object asset;
			if (ext == ".png" || ext == ".jpg" || ext == ".jpeg")
			{
				var tex = new Texture2D(2, 2);
				tex.LoadImage(bytes);
				asset = tex;
			}
			else if (ext == ".prefab")
				asset = Prefab(System.Text.Encoding.UTF8.GetString(bytes));
			else if (ext == ".wav" || ext == ".ogg" || ext == ".mp3")
				asset = new AudioClip();
			else
				asset = new TextAsset(bytes);
			asset.name = Path.GetFileNameWithoutExtension(fileName);
			asset.MarkAsAsset();
			if (type == typeof(Sprite) && asset is Texture2D texture)
			{
				asset = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
				asset.name = texture.name;
				asset.MarkAsAsset();
			}
			if (type.IsInstanceOfType(asset)) return asset;
			return asset is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
		}

		static GameObject Prefab(string text)
		{
			var go = new GameObject { isAsset = true };
			EngineHost.Unregister(go);
			foreach (string line in text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0))
			{
				Type t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(line)).FirstOrDefault(x => x != null);
				if (t != null) go.AddComponent(t);
			}
			return go;
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset(byte[] bytes) { data = bytes; }
		public byte[] bytes => data;
		public string text => System.Text.Encoding.UTF8.GetString(data);
		public override string ToString() => text;
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public enum TextureFormat { ARGB32 = 5 }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

		// Reads the size from a PNG or JPEG header (no decoding, no rendering).
		public bool LoadImage(byte[] data)
		{
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P')
			{
				width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
				return true;
			}
			for (int i = 2; i + 8 < data.Length && data[0] == 0xFF && data[1] == 0xD8; )
			{
				int marker = data[i + 1], len = data[i + 2] << 8 | data[i + 3];
				if (marker >= 0xC0 && marker <= 0xC3)
				{
					height = data[i + 5] << 8 | data[i + 6];
					width = data[i + 7] << 8 | data[i + 8];
					return true;
				}
				i += 2 + len;
			}
			width = height = 8;
			return false;
		}
	}
}
