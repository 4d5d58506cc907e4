// Stand-in for the Unity engine: JsonUtility, JSON by Unity's serialization rules (fields, not properties).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const int MaxDepth = 10;
        static readonly ConcurrentDictionary<Type, FieldInfo[]> fieldCache = new ConcurrentDictionary<Type, FieldInfo[]>();

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            JObject json = WriteObject(obj, obj.GetType(), 0);
            if (!prettyPrint) return json.ToString(Formatting.None);
            using var text = new StringWriter(CultureInfo.InvariantCulture);
            using var writer = new JsonTextWriter(text) { Formatting = Formatting.Indented, Indentation = 4 };
            json.WriteTo(writer);
            writer.Flush();
            return text.ToString();
        }

        public static T FromJson<T>(string json)
        {
            object result = FromJson(json, typeof(T));
            return result == null ? default : (T)result;
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (type.IsAbstract || typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object target = Create(type);
            Populate(Parse(json), target, type, 0);
            FillMissing(target, type, 0);
            return target;
        }

        // A new object from Unity's serializer holds no null: a field the JSON lacks is "", an empty list or array, or a new object.
        static void FillMissing(object target, Type type, int depth)
        {
            if (depth >= MaxDepth) return;
            foreach (FieldInfo f in Fields(type))
            {
                Type t = f.FieldType, element = ElementType(t);
                if (t.IsValueType || typeof(Object).IsAssignableFrom(t)) continue;
                object value = f.GetValue(target);
                if (value == null) f.SetValue(target, value = element == null ? Create(t) : t.IsArray ? Array.CreateInstance(element, 0) : Activator.CreateInstance(t));
                if (element == null && IsComposite(t)) FillMissing(value, t, depth + 1);
                else if (element != null && !element.IsValueType && IsComposite(element))
                    foreach (object item in (IEnumerable)value) if (item != null) FillMissing(item, element, depth + 1);
            }
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            Populate(Parse(json), objectToOverwrite, objectToOverwrite.GetType(), 0);
        }

        static JObject Parse(string json)
        {
            try
            {
                using var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double };
                JToken token = JToken.ReadFrom(reader);
                if (token is JObject obj) return obj;
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
            throw new ArgumentException("JSON must represent an object type.");
        }

        // ---------- which fields and types Unity serializes ----------

        static FieldInfo[] Fields(Type type) => fieldCache.GetOrAdd(type, t =>
        {
            var chain = new List<Type>();
            for (Type c = t; c != null && !IsSystemType(c) && !IsEngineBase(c); c = c.BaseType) chain.Insert(0, c);
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            return chain.SelectMany(c => c.GetFields(flags).OrderBy(f => f.MetadataToken))
                .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
                .ToArray();
        });

        static bool IsSystemType(Type t) => t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System.", StringComparison.Ordinal));
        static bool IsEngineBase(Type t) => t.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(t);

        static bool IsSerializable(Type t)
        {
            if (IsLeaf(t) || typeof(Object).IsAssignableFrom(t)) return true;
            Type element = ElementType(t);
            if (element != null) return ElementType(element) == null && IsSerializable(element);
            return IsComposite(t);
        }

        static bool IsLeaf(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string);

        static bool IsComposite(Type t)
            => !IsLeaf(t) && !IsSystemType(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters
               && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
               && t.IsDefined(typeof(SerializableAttribute), false);

        static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        static bool Nests(Type t)
        {
            Type element = ElementType(t);
            return IsComposite(element ?? t);
        }

        static object Create(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsValueType) return Activator.CreateInstance(t);
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // ---------- writing ----------

        static JObject WriteObject(object value, Type type, int depth)
        {
            var json = new JObject();
            foreach (FieldInfo f in Fields(type))
            {
                if (depth >= MaxDepth && Nests(f.FieldType)) continue;
                json[f.Name] = Write(f.GetValue(value), f.FieldType, depth);
            }
            return json;
        }

        static JToken Write(object value, Type type, int depth)
        {
            if (type == typeof(string)) return new JValue((string)value ?? "");
            if (type.IsEnum) return new JValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            if (type == typeof(char)) return new JValue((int)(char)value);
            if (type.IsPrimitive) return new JValue(value);
            if (typeof(Object).IsAssignableFrom(type))
            {
                var obj = value as Object;
                return new JObject { ["instanceID"] = obj != null ? obj.GetInstanceID() : 0 };
            }
            Type element = ElementType(type);
            if (element != null)
            {
                var array = new JArray();
                if (value != null) foreach (object item in (IEnumerable)value) array.Add(Write(item, element, depth));
                return array;
            }
            return WriteObject(value ?? Create(type), type, depth + 1);
        }

        // ---------- reading ----------

        static void Populate(JObject json, object target, Type type, int depth)
        {
            foreach (FieldInfo f in Fields(type))
            {
                if (!json.TryGetValue(f.Name, out JToken token) || (depth >= MaxDepth && Nests(f.FieldType))) continue;
                object current = f.GetValue(target);
                object value = Read(token, f.FieldType, current, depth);
                if (!ReferenceEquals(value, current) || f.FieldType.IsValueType) f.SetValue(target, value);
            }
        }

        static object Read(JToken token, Type type, object current, int depth)
        {
            try
            {
                if (IsLeaf(type))
                {
                    if (!(token is JValue v) || v.Value == null) return current;
                    if (type == typeof(string)) return Convert.ToString(v.Value, CultureInfo.InvariantCulture);
                    if (type.IsEnum) return Enum.ToObject(type, Convert.ToInt64(v.Value, CultureInfo.InvariantCulture));
                    if (type == typeof(char)) return (char)Convert.ToUInt16(v.Value, CultureInfo.InvariantCulture);
                    return Convert.ChangeType(v.Value, type, CultureInfo.InvariantCulture);
                }
                if (typeof(Object).IsAssignableFrom(type)) return current;
                Type element = ElementType(type);
                if (element != null)
                {
                    if (!(token is JArray array)) return current;
                    var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                    foreach (JToken item in array)
                        list.Add(Read(item, element, element.IsValueType || element == typeof(string) ? Create(element) : null, depth));
                    if (!type.IsArray) return list;
                    Array result = Array.CreateInstance(element, list.Count);
                    list.CopyTo(result, 0);
                    return result;
                }
                if (!(token is JObject obj)) return current;
                object target = current ?? Create(type);
                Populate(obj, target, type, depth + 1);
                return target;
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
            {
                return current;
            }
        }
    }
}
