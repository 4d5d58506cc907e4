// Stand-in for the Unity engine: what Unity's serializer does to objects — fields a loaded scene fills, and Instantiate's deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serializer
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        // Public or [SerializeField] instance fields that Unity would serialize, base classes included.
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.IsDefined(typeof(SerializeReference))))
                        list.Add(f);
            return fieldCache[type] = list.ToArray();
        }

        static readonly Type[] coreBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform) };

        // What Instantiate copies: the serialized fields, plus the state the engine's own components keep.
        internal static FieldInfo[] CloneFields(Type type)
        {
            if (cloneCache.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>(SerializedFields(type));
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                if (t.Assembly == typeof(Object).Assembly && !coreBases.Contains(t))
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            return cloneCache[type] = list.ToArray();
        }

        static readonly Dictionary<Type, FieldInfo[]> cloneCache = new Dictionary<Type, FieldInfo[]>();

        // Values Unity's serializer carries: engine objects, primitives, strings, enums, structs, arrays, lists, [Serializable] classes.
        internal static bool Carries(object value) =>
            value == null || value is Object || value is string || value is Array || value is UnityEventBase || value.GetType().IsValueType
            || IsList(value.GetType()) || IsSerializableClass(value.GetType());

        internal static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
            && t != typeof(string) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            && (!t.IsGenericType || typeof(UnityEventBase).IsAssignableFrom(t));

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        // Fills the null serialized fields as a loaded scene has them: "" for strings, empty lists and arrays, new serializable classes.
        internal static void FillNulls(object obj, int depth = 0)
        {
            // Nesting stops once depth passes 7, so eight levels are filled, while Unity's
            // serializer goes to a depth of 10.
            if (depth > 7) return;
            foreach (var f in SerializedFields(obj.GetType()))
            {
                if (f.GetValue(obj) != null || f.IsDefined(typeof(SerializeReference))) continue;
                var t = f.FieldType;
                object value = null;
                if (t == typeof(string)) value = "";
                else if (t.IsArray && t.GetArrayRank() == 1) value = Array.CreateInstance(t.GetElementType(), 0);
                else if (IsList(t)) value = Activator.CreateInstance(t);
                else if (IsSerializableClass(t))
                {
                    value = Activator.CreateInstance(t, true);
                    FillNulls(value, depth + 1);
                }
                if (value != null) f.SetValue(obj, value);
            }
        }
    }

    // Object.Instantiate: copies a GameObject with its children and components (or a ScriptableObject), remapping references into the copy.
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                CopyFields(so, copy, new Dictionary<object, object>());
                copy.name = so.name + "(Clone)";
                return copy;
            }
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            Object result = null;
            Engine.Spawn(() =>
            {
                var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                var rootCopy = CopyTree(srcGo, map);
                rootCopy.name = srcGo.name + "(Clone)";
                if (parent != null) rootCopy.transform.SetParent(parent, worldSpace && position == null);
                if (position != null)
                {
                    rootCopy.transform.position = position.Value;
                    rootCopy.transform.rotation = rotation.Value;
                }
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component src) CopyFields(src, pair.Value, map);
                result = (Object)map[original];
            });
            return result;
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            if (!src.activeSelf) go.SetActive(false);
            map[src] = go;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (var c in src.components)
            {
                if (c.destroyed) continue;
                var copy = go.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                map[c] = copy;
            }
            foreach (var child in src.transform.children.ToArray())
            {
                var childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(go.transform, false);
            }
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in Serializer.CloneFields(src.GetType()))
            {
                var value = f.GetValue(src);
                if (Serializer.Carries(value)) f.SetValue(dst, CopyValue(value, map, 0));
            }
        }

        /// <summary>
        /// A delegate reached by the copy keeps its method and is rebound to the copied target when
        /// its target was copied. Unity's serializer carries no delegates, so listeners added at
        /// runtime with AddListener do not reach a Unity clone.
        /// </summary>
        static Delegate Remap(Delegate d, Dictionary<object, object> map) =>
            d.Target != null && map.TryGetValue(d.Target, out var target) ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d;

        static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object uo) return map.TryGetValue(uo, out var mapped) ? mapped : uo;
            if (value is Delegate del) return Remap(del, map);
            var t = value.GetType();
            // Past depth 7 the original instance is returned and shared with the copy, while
            // Unity's serializer copies nested data by value up to a depth of 10.
            if (t.IsPrimitive || t.IsEnum || value is string || depth > 7) return value;
            if (value is Array arr)
            {
                var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var item in list) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (t.IsValueType || Serializer.IsSerializableClass(t))
            {
                var copy = t.IsValueType ? value : Activator.CreateInstance(t, true);
                if (!t.IsValueType || t.IsSerializable)
                {
                    foreach (var f in Serializer.CloneFields(t)) f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
                }
                return copy;
            }
            return value;
        }
    }
}
