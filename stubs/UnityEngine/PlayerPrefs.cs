// Stand-in for UnityEngine.PlayerPrefs (Unity engine): keys with int or string values, kept in
// memory and written by Save() to playerprefs.json in Application.persistentDataPath (a flat JSON
// object of numbers and strings).
// Loaded on first use; EngineHost.Reset() reloads it from the current GAME_DATA_DIR.
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public class PlayerPrefs
	{
		static Dictionary<string, object> _prefs;

		static PlayerPrefs()
		{
			EngineHost.ResetHooks.Add(() => _prefs = null);
		}

		static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (_prefs != null)
					return _prefs;
				_prefs = new Dictionary<string, object>();
				if (File.Exists(FilePath))
				{
					using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath));
					foreach (JsonProperty p in doc.RootElement.EnumerateObject())
					{
						// Only strings and numbers that fit an int are read back, and other values
						// in the file are skipped, whereas Unity also keeps float preferences.
						if (p.Value.ValueKind == JsonValueKind.String)
							_prefs[p.Name] = p.Value.GetString();
						else if (p.Value.ValueKind == JsonValueKind.Number && p.Value.TryGetInt32(out int i))
							_prefs[p.Name] = i;
					}
				}
				return _prefs;
			}
		}

		static T Get<T>(string key, T defaultValue) => Prefs.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

		public static void SetInt(string key, int value) => Prefs[key] = value;
		public static int GetInt(string key) => Get(key, 0);
		public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);

		public static void SetString(string key, string value) => Prefs[key] = value ?? "";
		public static string GetString(string key) => Get(key, "");
		public static string GetString(string key, string defaultValue) => Get(key, defaultValue);

		public static void DeleteKey(string key) => Prefs.Remove(key);
		public static void DeleteAll() => Prefs.Clear();

		public static void Save()
		{
			using var stream = new MemoryStream();
			using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			{
				w.WriteStartObject();
				foreach (KeyValuePair<string, object> p in Prefs)
				{
					if (p.Value is int i)
						w.WriteNumber(p.Key, i);
					else
						w.WriteString(p.Key, (string)p.Value);
				}
				w.WriteEndObject();
			}
			string tmp = FilePath + ".tmp";
			File.WriteAllBytes(tmp, stream.ToArray());
			File.Move(tmp, FilePath, true);
		}
	}
}
