// Stand-in for Unity's engine (UnityEngine): PlayerPrefs kept in PlayerPrefs.json in Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// "i:" or "s:" before each value keeps its kind
		static Dictionary<string, string> s_Values;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
		static Dictionary<string, string> Values
		{
			get { if (s_Values == null) Load(); return s_Values; }
		}

		internal static void Load()
		{
			string file = FilePath;
			s_Values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
		}
		public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));

		/// <summary>
		/// Each Set writes the file at once, while Unity keeps changes in memory until Save or
		/// quit.
		/// </summary>
		static void Set(string key, string value) { Values[key] = value; Save(); }
		static string Get(string key, string kind) => Values.TryGetValue(key, out string v) && v.StartsWith(kind) ? v.Substring(2) : null;

		public static void SetInt(string key, int value) => Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture));
		public static void SetString(string key, string value) => Set(key, "s:" + value);
		public static int GetInt(string key, int defaultValue = 0) => Get(key, "i:") is string v ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Get(key, "s:") ?? defaultValue;
	}
}
