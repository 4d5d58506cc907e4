// Stand-in for the Unity engine: GameObject, its components, activation and lookups.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool dontDestroy;
        internal bool isAsset;
        bool active = true;
        Transform tr;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tr = new Transform();
            Attach(tr);
            Engine.Register(this);
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool asset) : this(name) { isAsset = asset; }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted here, while Unity throws when the tag being set is not defined in
        /// the tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (tr.parent == null || tr.parent.gameObject.activeInHierarchy);
        public Scene scene => dontDestroy || transform.root.gameObject.dontDestroy ? new Scene("DontDestroyOnLoad") : SceneManager.GetActiveScene();
        internal bool IsAsset => tr.root.gameObject.isAsset;

        /// <summary>
        /// This is a plain string comparison, while Unity reports an error when the tag is not
        /// defined, which this stub never does.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            bool now = activeInHierarchy;
            if (!was && now) Engine.Activate(this);
            else if (was && !now) Engine.Deactivate(this);
        }

        void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            Engine.HierarchyChanged();
        }

        internal void ReplaceTransform(Transform replacement)
        {
            var old = tr;
            replacement.go = this;
            replacement.CopyFrom(old);
            components[components.IndexOf(old)] = replacement;
            tr = replacement;
            old.destroyed = true;
            Engine.HierarchyChanged();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(tr)) return tr;
                var t = (Transform)Activator.CreateInstance(type);
                ReplaceTransform(t);
                return t;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Serializer.FillNulls(c);
            Attach(c);
            Engine.ComponentAdded(c);
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            components.Remove(c);
            Engine.HierarchyChanged();
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null && !(component is Object o && o == null);
        }
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents<T>());
            foreach (var child in go.transform.children.ToArray()) Collect(child.gameObject, includeInactive, list);
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    var c = t.gameObject.GetComponent<T>();
                    if (c != null) return c;
                }
            return default;
        }
        public T[] GetComponentsInParent<T>() => transform.Ancestry().SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();

        public void SendMessage(string methodName) => SendMessage(methodName, null);
        public void SendMessage(string methodName, object value) => Engine.Message(this, methodName, value);
        /// <summary>
        /// The options argument is ignored, while in Unity RequireReceiver logs an error when no
        /// component on the object has the method.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Engine.Message(this, methodName, value);
        public void BroadcastMessage(string methodName, object value = null)
        {
            foreach (var t in transform.Subtree().ToArray()) Engine.Message(t.gameObject, methodName, value);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
                return Engine.LiveObjects.FirstOrDefault(g => g.activeInHierarchy && g.transform.Path().EndsWith(name.TrimStart('/')));
            return Engine.LiveObjects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// An undefined tag gives null here (or an empty array from FindGameObjectsWithTag), while
        /// Unity throws a UnityException for a tag missing from the tag list.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.LiveObjects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.LiveObjects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
