// Stand-in for the Unity engine: PlayerPrefs, kept in the JSON file named by env GAME_PREFS (default playerprefs.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Store { public Dictionary<string, int> ints { get; set; } = new(); public Dictionary<string, string> strings { get; set; } = new(); }
		static Store store;
		static string loadedFrom;

		static string FilePath => Environment.GetEnvironmentVariable("GAME_PREFS") is string p && p != "" ? p : "playerprefs.json";
		static Store Data
		{
			get
			{
				string path = Path.GetFullPath(FilePath);
				if (store == null || loadedFrom != path)
				{
					loadedFrom = path;
					store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
				}
				return store;
			}
		}

		public static void Save() => File.WriteAllText(loadedFrom ?? FilePath, JsonSerializer.Serialize(Data));
		public static int GetInt(string key, int defaultValue) => Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
		public static string GetString(string key, string defaultValue) => Data.strings.TryGetValue(key, out string v) ? v : defaultValue;
		public static void SetInt(string key, int value) { Remove(key); Data.ints[key] = value; Save(); }
		public static void SetString(string key, string value) { Remove(key); Data.strings[key] = value ?? ""; Save(); }
		public static void DeleteAll() { Data.ints.Clear(); Data.strings.Clear(); Save(); }
		static void Remove(string key) { Data.ints.Remove(key); Data.strings.Remove(key); }
	}
}
