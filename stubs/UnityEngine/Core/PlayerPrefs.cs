// Stand-in for UnityEngine.PlayerPrefs (Unity engine): int, float and string settings kept in playerprefs.json under
// Application.persistentDataPath, written on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Every Set, DeleteKey (when the key existed) and DeleteAll writes the whole file at once,
    /// where Unity keeps changes in memory until Save or quitting; GetFloat has no default-value
    /// overload here, unlike Unity.
    /// </summary>
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        private static Store s_Store;
        private static string s_File;

        // Loaded on first use, and again when the settings folder changes (tests point it elsewhere).
        private static Store Prefs
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
                if (s_Store != null && file == s_File) return s_Store;
                s_File = file;
                s_Store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
                return s_Store;
            }
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { int v; return Prefs.Ints.TryGetValue(key, out v) ? v : defaultValue; }
        public static float GetFloat(string key) { float v; return Prefs.Floats.TryGetValue(key, out v) ? v : 0f; }
        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue) { string v; return Prefs.Strings.TryGetValue(key, out v) ? v : defaultValue; }

        public static void SetInt(string key, int value) { Remove(key); Prefs.Ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Remove(key); Prefs.Floats[key] = value; Save(); }
        public static void SetString(string key, string value) { Remove(key); Prefs.Strings[key] = value; Save(); }

        public static bool HasKey(string key) { var p = Prefs; return p.Ints.ContainsKey(key) || p.Floats.ContainsKey(key) || p.Strings.ContainsKey(key); }

        public static void DeleteKey(string key) { if (Remove(key)) Save(); }

        private static bool Remove(string key) { var p = Prefs; return p.Ints.Remove(key) | p.Floats.Remove(key) | p.Strings.Remove(key); }

        public static void DeleteAll()
        {
            var p = Prefs;
            p.Ints.Clear(); p.Floats.Clear(); p.Strings.Clear();
            Save();
        }

        public static void Save() { var p = Prefs; File.WriteAllText(s_File, JsonSerializer.Serialize(p)); }
    }
}
