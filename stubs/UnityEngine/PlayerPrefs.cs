// Stand-in of the Unity engine: PlayerPrefs, kept in a file in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string[]> entries;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string[]> Entries
        {
            get
            {
                if (entries != null) return entries;
                try { entries = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)) : null; }
                catch (JsonException e) { Debug.LogWarning("PlayerPrefs file unreadable, starting empty: " + e.Message); }
                return entries ??= new Dictionary<string, string[]>();
            }
        }

        internal static void ClearCache() => entries = null;

        /// <summary>
        /// Each set writes the whole file at once in this stub. Unity keeps changes in memory until
        /// Save is called or the application quits.
        /// </summary>
        static void Set(string key, string type, string value) { Entries[key] = new[] { type, value }; Save(); }
        static string Get(string key, string type) => Entries.TryGetValue(key, out string[] e) && e[0] == type ? e[1] : null;

        public static void SetInt(string key, int value) => Set(key, "int", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, "float", value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "string", value ?? "");
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, "int") is string s ? int.Parse(s, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Get(key, "float") is string s ? float.Parse(s, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, "string") ?? defaultValue;
        public static bool HasKey(string key) => Entries.ContainsKey(key);
        public static void DeleteKey(string key) { if (Entries.Remove(key)) Save(); }
        public static void DeleteAll() { Entries.Clear(); Save(); }
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Entries));
    }
}
