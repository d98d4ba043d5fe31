// Stand-in for Unity's PlayerPrefs: the phone's storage, in memory, kept in the file PLAYERPREFS_FILE names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;

		static Store Prefs
		{
			get
			{
				if (store != null) return store;
				string file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
				store = !string.IsNullOrEmpty(file) && File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
				return store;
			}
		}

		public static int GetInt(string key, int defaultValue) { int v; return Prefs.Ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { DeleteKey(key); Prefs.Ints[key] = value; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string v; return Prefs.Strings.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetString(string key, string value) { DeleteKey(key); Prefs.Strings[key] = value; }
		static void DeleteKey(string key) { Prefs.Ints.Remove(key); Prefs.Strings.Remove(key); }

		public static void Save()
		{
			// Only this call writes the file, and only when PLAYERPREFS_FILE is set; Unity also
			// writes the prefs when the application quits.
			string file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
			if (!string.IsNullOrEmpty(file)) File.WriteAllText(file, JsonSerializer.Serialize(Prefs));
		}

		// Forgets what is in memory; the next use reads the file again, as a new run would.
		internal static void Unload() { store = null; }
	}
}
