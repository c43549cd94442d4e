// Engine stand-in (not the engine): player preferences kept in a JSON file, so a second launch reads what the first saved.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string path_ = Path.Combine(AppContext.BaseDirectory, "playerprefs.json");
		static Dictionary<string, object> values;

		// Settable, for tests: the next read loads from the new file.
		public static string path {
			get { return path_; }
			set { path_ = value; values = null; }
		}

		static Dictionary<string, object> Values {
			get {
				if (values == null) {
					values = new Dictionary<string, object>();
					if (File.Exists(path_))
						foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path_)))
							values[kv.Key] = kv.Value.ValueKind == JsonValueKind.Number ? (object)kv.Value.GetInt32() : kv.Value.GetString();
				}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value; }

		public static void Save()
		{
			if (values != null) File.WriteAllText(path_, JsonSerializer.Serialize(values));
		}

		internal static void Unload() { values = null; }
	}
}
