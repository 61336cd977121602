// Stand-in for UnityEngine's PlayerPrefs: kept as JSON in <data folder>/PlayerPrefs.json, written on every change (engine stand-in; no Unity here).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        public static int GetInt(string key) => GetInt(key, 0);

        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;

        public static string GetString(string key) => GetString(key, "");

        public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value);

        public static void SetString(string key, string value) => Set(key, value ?? "");

        public static bool HasKey(string key) => values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            if (values.Remove(key))
            {
                Save();
            }
        }

        /// <summary>
        /// Each SetInt, SetString and each DeleteKey that removes a key rewrites the whole file at
        /// once, whereas Unity keeps changes in memory until Save or a normal quit.
        /// </summary>
        private static void Set(string key, object value)
        {
            values[key] = value;
            Save();
        }

        // The file holds two maps, one for each kind of value: {"int":{...},"string":{...}}.
        public static void Save()
        {
            var file = new Dictionary<string, Dictionary<string, object>>
            {
                ["int"] = new Dictionary<string, object>(),
                ["string"] = new Dictionary<string, object>()
            };
            foreach (var kv in values)
            {
                var kind = kv.Value is int ? "int" : "string";
                file[kind][kv.Key] = kv.Value;
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(file));
        }

        internal static void Load()
        {
            values.Clear();
            if (!File.Exists(FilePath))
            {
                return;
            }
            using (var doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
            {
                foreach (var section in doc.RootElement.EnumerateObject())
                {
                    foreach (var p in section.Value.EnumerateObject())
                    {
                        values[p.Name] = section.Name == "int" ? (object)p.Value.GetInt32() : p.Value.GetString();
                    }
                }
            }
        }
    }
}
