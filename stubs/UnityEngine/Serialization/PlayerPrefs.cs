// Stand-in for the Unity engine: PlayerPrefs, kept in PlayerPrefs.json under Engine.DataPath.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly object gate = new object();
        static Dictionary<string, object> cache;
        static string cachePath;

        static PlayerPrefs()
        {
            Engine.OnReset += () => { lock (gate) { cache = null; cachePath = null; } };
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);

        public static bool HasKey(string key)
        {
            lock (gate) return Prefs().ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            lock (gate) { if (Prefs().Remove(key)) Write(); }
        }

        public static void DeleteAll()
        {
            lock (gate) { Prefs().Clear(); Write(); }
        }

        public static void Save()
        {
            lock (gate) { Prefs(); Write(); }
        }

        static void Set(string key, object value)
        {
            // Each Set, DeleteKey and DeleteAll rewrites the whole file at once, unlike Unity,
            // which holds changes in memory until Save or until the application quits.
            lock (gate) { Prefs()[key] = value; Write(); }
        }

        static T Get<T>(string key, T defaultValue)
        {
            lock (gate) return Prefs().TryGetValue(key, out object value) && value is T typed ? typed : defaultValue;
        }

        static Dictionary<string, object> Prefs()
        {
            string path = Path.Combine(Engine.DataPath, "PlayerPrefs.json");
            if (cache != null && cachePath == path) return cache;
            cache = new Dictionary<string, object>();
            cachePath = path;
            if (!File.Exists(path)) return cache;
            try
            {
                using var reader = new JsonTextReader(new StringReader(File.ReadAllText(path))) { DateParseHandling = DateParseHandling.None };
                foreach (KeyValuePair<string, JToken> entry in JObject.Load(reader))
                {
                    if (entry.Value.Type == JTokenType.Integer) cache[entry.Key] = (int)(long)entry.Value;
                    else if (entry.Value.Type == JTokenType.Float) cache[entry.Key] = (float)(double)entry.Value;
                    else if (entry.Value.Type == JTokenType.String) cache[entry.Key] = (string)entry.Value;
                }
            }
            catch (Exception e) when (e is JsonException || e is IOException || e is InvalidCastException)
            {
                Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message);
            }
            return cache;
        }

        static void Write()
        {
            var json = new JObject();
            foreach (KeyValuePair<string, object> entry in cache) json[entry.Key] = new JValue(entry.Value);
            Directory.CreateDirectory(Path.GetDirectoryName(cachePath));
            File.WriteAllText(cachePath, json.ToString(Formatting.Indented));
        }
    }
}
