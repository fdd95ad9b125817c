/* Stand-in for the Unity engine (UnityEngine): PlayerPrefs kept in memory and written by Save() to a file in Application.persistentDataPath, also when the application quits or its process ends. */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        /// <summary>
        /// Unity keeps PlayerPrefs in a platform store, such as the registry on Windows or a plist
        /// on macOS, not in a JSON file under persistentDataPath.
        /// </summary>
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static PlayerPrefs() => System.AppDomain.CurrentDomain.ProcessExit += (sender, e) => Save();

        /// <summary>The keys, loaded from the saved file on first use.</summary>
        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return values;
                // Each key is saved as [kind, value]: kind "s" string, "i" int, "f" float.
                foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)))
                {
                    string v = pair.Value[1];
                    values[pair.Key] = pair.Value[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
                        : pair.Value[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                }
                return values;
            }
        }

        internal static void ClearMemory() => values = null;

        public static void SetString(string key, string value) => Values[key] = value;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteAll() => Values.Clear();

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            var saved = new Dictionary<string, string[]>();
            foreach (var pair in Values)
                saved[pair.Key] = pair.Value switch
                {
                    int i => new[] { "i", i.ToString(CultureInfo.InvariantCulture) },
                    float f => new[] { "f", f.ToString("R", CultureInfo.InvariantCulture) },
                    _ => new[] { "s", (string)pair.Value },
                };
            File.WriteAllText(FilePath, JsonSerializer.Serialize(saved));
        }
    }
}
