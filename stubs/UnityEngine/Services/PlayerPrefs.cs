// Stand-in for the Unity engine (UnityEngine): PlayerPrefs kept in memory and in one JSON file (setting UNITY_PLAYERPREFS).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// key -> [type ("int", "float" or "string"), value in invariant culture]
		static Dictionary<string, string[]> values;
		static string file;

		static Dictionary<string, string[]> Values { get { if (values == null) UseFile(null); return values; } }

		// Switches to the given file (null: UNITY_PLAYERPREFS, else ./PlayerPrefs.txt) and loads it if it exists.
		internal static void UseFile(string path)
		{
			file = Path.GetFullPath(path ?? Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? "PlayerPrefs.txt");
			values = File.Exists(file)
				? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(file))
				: new Dictionary<string, string[]>();
		}

		/// <summary>
		/// Every set writes the whole file to disk at once; Unity keeps changes in memory until
		/// Save is called or the application quits.
		/// </summary>
		static void Set(string key, string type, string value) { Values[key] = new[] { type, value }; Save(); }
		static string Get(string key, string type)
		{
			string[] v;
			return Values.TryGetValue(key, out v) && v[0] == type ? v[1] : null;
		}

		public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "string", value ?? ""); }
		public static int GetInt(string key, int defaultValue = 0)
		{
			string v = Get(key, "int");
			return v != null ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}
		public static float GetFloat(string key, float defaultValue = 0f)
		{
			string v = Get(key, "float");
			return v != null ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}
		public static string GetString(string key, string defaultValue = "") { return Get(key, "string") ?? defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save()
		{
			string dir = Path.GetDirectoryName(file);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(file, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));
		}
	}
}
