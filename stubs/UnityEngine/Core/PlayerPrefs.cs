// Stand-in for the Unity engine (UnityEngine): PlayerPrefs. Plain: keys and values kept in
// playerprefs.json under Application.persistentDataPath, read on first use and written on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		private static readonly JsonSerializerOptions options = new JsonSerializerOptions { NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals };
		private static Store store;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		private static Store Data
		{
			get
			{
				if (store == null)
					store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), options) : new Store();
				return store;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int value;
			return Data.Ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			float value;
			return Data.Floats.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string value;
			return Data.Strings.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Remove(key);
			Data.Ints[key] = value;
			Save();
		}

		public static void SetFloat(string key, float value)
		{
			Remove(key);
			Data.Floats[key] = value;
			Save();
		}

		public static void SetString(string key, string value)
		{
			Remove(key);
			Data.Strings[key] = value;
			Save();
		}

		public static bool HasKey(string key)
		{
			return Data.Ints.ContainsKey(key) || Data.Floats.ContainsKey(key) || Data.Strings.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Remove(key);
			Save();
		}

		private static void Remove(string key)
		{
			Data.Ints.Remove(key);
			Data.Floats.Remove(key);
			Data.Strings.Remove(key);
		}

		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, options)); }

		// Forgets what was read; the next use reads the file again.
		internal static void Unload() { store = null; }
	}
}
