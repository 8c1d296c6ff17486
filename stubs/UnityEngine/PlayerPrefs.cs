// Stand-in for Unity's PlayerPrefs (UnityEngine): kept in playerprefs.json in Application.persistentDataPath, written on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    prefs = File.Exists(loadedFrom) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(loadedFrom), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }) : null;
                    prefs ??= new Dictionary<string, object>();
                }
                return prefs;
            }
        }

        static void Write() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs, Formatting.Indented));
        internal static void Clear() => prefs = null;

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) && v is long l ? (int)l : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) { Prefs[key] = (long)value; Write(); }
        public static void SetString(string key, string value) { Prefs[key] = value; Write(); }
        public static void DeleteAll() { Prefs.Clear(); Write(); }
    }
}
