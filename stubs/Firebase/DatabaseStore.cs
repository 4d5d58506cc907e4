// Working replacement for Firebase Realtime Database: the JSON tree, kept in firebase-database.json under Engine.DataPath.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Firebase.Database
{
    // Stored like Firebase keeps it: arrays become objects keyed "0", "1", ...; nulls and empty objects are dropped.
    internal static class DatabaseStore
    {
        private static readonly object Gate = new object();

        private static string FilePath => Path.Combine(Engine.DataPath, "firebase-database.json");

        internal static string[] Split(string path) => (path ?? "").Split('/', System.StringSplitOptions.RemoveEmptyEntries);

        internal static JToken Parse(string json)
        {
            using var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double };
            return JToken.ReadFrom(reader);
        }

        internal static JToken Read(string[] path)
        {
            lock (Gate) return Walk(Load(), path)?.DeepClone();
        }

        internal static void Write(string[] path, JToken value)
        {
            lock (Gate)
            {
                value = Normalize(value);
                JToken root = Load();
                if (path.Length == 0)
                {
                    root = value;
                }
                else
                {
                    if (!(root is JObject)) root = new JObject();
                    JObject node = (JObject)root;
                    for (int i = 0; i < path.Length - 1; i++)
                    {
                        if (!(node[path[i]] is JObject next)) node[path[i]] = next = new JObject();
                        node = next;
                    }
                    if (value == null) node.Remove(path[^1]); else node[path[^1]] = value;
                    root = Normalize(root);
                }
                Directory.CreateDirectory(Engine.DataPath);
                File.WriteAllText(FilePath, root == null ? "null" : root.ToString(Formatting.Indented));
            }
        }

        internal static JToken Walk(JToken node, string[] path)
        {
            foreach (string key in path)
            {
                node = (node as JObject)?[key];
                if (node == null) return null;
            }
            return node;
        }

        private static JToken Load()
        {
            if (!File.Exists(FilePath)) return null;
            JToken root = Parse(File.ReadAllText(FilePath));
            return root.Type == JTokenType.Null ? null : root;
        }

        private static JToken Normalize(JToken token)
        {
            switch (token)
            {
                case null:
                    return null;
                case JArray array:
                    var fromArray = new JObject();
                    for (int i = 0; i < array.Count; i++)
                        if (Normalize(array[i]) is JToken item) fromArray[i.ToString()] = item;
                    return fromArray.Count == 0 ? null : fromArray;
                case JObject obj:
                    var result = new JObject();
                    foreach (var property in obj.Properties())
                        if (Normalize(property.Value) is JToken item) result[property.Name] = item;
                    return result.Count == 0 ? null : result;
                default:
                    return token.Type == JTokenType.Null || token.Type == JTokenType.Undefined ? null : token.DeepClone();
            }
        }

        // Firebase answers an object whose keys are mostly the indices 0..n as an array.
        internal static JToken Denormalize(JToken token)
        {
            if (!(token is JObject obj)) return token;
            var keys = obj.Properties().Select(p => int.TryParse(p.Name, out int i) && i >= 0 && p.Name == i.ToString() ? i : -1).ToList();
            if (keys.Count > 0 && keys.All(k => k >= 0) && keys.Max() < keys.Count * 2)
            {
                var array = new JArray();
                for (int i = 0; i <= keys.Max(); i++) array.Add(obj[i.ToString()] is JToken item ? Denormalize(item) : JValue.CreateNull());
                return array;
            }
            var result = new JObject();
            foreach (var property in obj.Properties()) result[property.Name] = Denormalize(property.Value);
            return result;
        }

        internal static object ToValue(JToken token)
        {
            switch (Denormalize(token))
            {
                case null:
                    return null;
                case JArray array:
                    return array.Select(ToValue).ToList();
                case JObject obj:
                    return obj.Properties().ToDictionary(p => p.Name, p => ToValue(p.Value));
                case JValue value:
                    switch (value.Type)
                    {
                        case JTokenType.Integer: return value.ToObject<long>();
                        case JTokenType.Float: return value.ToObject<double>();
                        case JTokenType.Boolean: return value.ToObject<bool>();
                        case JTokenType.Null: return null;
                        default: return value.ToString();
                    }
                default:
                    return token.ToString();
            }
        }

        internal static IEnumerable<string> OrderedKeys(JObject obj)
        {
            var names = obj.Properties().Select(p => p.Name).ToList();
            var numeric = names.Where(n => long.TryParse(n, out _)).OrderBy(n => long.Parse(n));
            var other = names.Where(n => !long.TryParse(n, out _)).OrderBy(n => n, System.StringComparer.Ordinal);
            return numeric.Concat(other);
        }
    }
}
