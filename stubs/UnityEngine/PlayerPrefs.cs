// Stand-in for UnityEngine.PlayerPrefs (engine): a JSON file under Application.persistentDataPath, read lazily, written on change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.json";

		// key -> "i" int, "f" float or "s" string, with the value
		static Dictionary<string, Entry> s_Values;
		static string s_LoadedFrom;

		class Entry
		{
			public string Type { get; set; }
			public string Value { get; set; }
		}

		static string FilePath { get { return Path.Combine(EngineHost.PersistentDataPath, FileName); } }

		// Drops what is in memory: the next call reads the file again.
		internal static void Unload()
		{
			s_Values = null;
			s_LoadedFrom = null;
		}

		static Dictionary<string, Entry> Values
		{
			get
			{
				string path = FilePath;
				if (s_Values == null || s_LoadedFrom != path)
				{
					s_LoadedFrom = path;
					s_Values = File.Exists(path)
						? JsonSerializer.Deserialize<Dictionary<string, Entry>>(File.ReadAllText(path)) ?? new Dictionary<string, Entry>()
						: new Dictionary<string, Entry>();
				}
				return s_Values;
			}
		}

		static void Set(string key, string type, string value)
		{
			Values[key] = new Entry { Type = type, Value = value };
			// Every set rewrites the whole file at once, while Unity keeps changes in memory and
			// writes them on Save or when the application quits.
			Save();
		}

		static string Get(string key, string type)
		{
			return Values.TryGetValue(key, out Entry e) && e.Type == type ? e.Value : null;
		}

		public static void SetInt(string key, int value) { Set(key, "i", value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, "f", value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s", value ?? ""); }

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			string v = Get(key, "i");
			return v == null ? defaultValue : int.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			string v = Get(key, "f");
			return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, "s") ?? defaultValue; }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			// A deletion is written to the file at once as well.
			if (Values.Remove(key)) Save();
		}

		public static void Save()
		{
			Directory.CreateDirectory(EngineHost.PersistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
	}
}
