// Stand-in for Unity's engine (UnityEngine): Resources.Load from Assets/Resources beside the program; TextAsset and textures.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
		static readonly string[] s_Extensions = { ".prefab", ".json", ".txt", ".bytes", ".png", ".jpg" };

		/// <summary>
		/// Assets are read from loose files under the program's folder, not from the packed
		/// resources of a built Unity player.
		/// </summary>
		internal static string Root => Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");

		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object Load(string path) => Load(path, typeof(Object));
		// the first file of a kind that fits the type; nothing found gives null
		public static Object Load(string path, Type systemTypeInstance)
		{
			foreach (string ext in s_Extensions)
			{
				string file = Path.Combine(Root, path + ext);
				if (!File.Exists(file)) continue;
				if (!s_Cache.TryGetValue(file, out Object asset))
				{
					asset = Read(file, ext);
					asset.name = Path.GetFileNameWithoutExtension(file);
					s_Cache[file] = asset;
				}
				if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
			}
			return null;
		}

		static Object Read(string file, string ext)
		{
			switch (ext)
			{
				case ".prefab": return PrefabReader.Read(file);
				case ".png":
				case ".jpg":
					Texture2D tex = new Texture2D(0, 0);
					tex.LoadImage(File.ReadAllBytes(file));
					return tex;
				default: return new TextAsset(File.ReadAllBytes(file));
			}
		}

		internal static void Reset() => s_Cache.Clear();
	}

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public string text => Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF');
		public override string ToString() => text;
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		internal byte[] m_Data;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		// keeps the bytes; a PNG's size is read from its header
		public bool LoadImage(byte[] data)
		{
			m_Data = data;
			bool png = data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
			if (png)
			{
				width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			}
			// A JPEG is accepted, but its width and height stay as they were (0 from
			// Resources.Read). Unity decodes the JPEG and resizes the texture to match the image.
			return png || data != null && data.Length > 2 && data[0] == 0xFF && data[1] == 0xD8;
		}
	}
}
