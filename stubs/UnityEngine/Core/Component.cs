// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour and ScriptableObject.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        internal override string NameOf() => go != null ? go.name : base.NameOf();
        internal override void SetName(string value)
        {
            if (go != null) go.name = value; else base.SetName(value);
        }

        public bool CompareTag(string tag) => go.CompareTag(tag);
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => go.TryGetComponent(out component);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>() => go.GetComponentsInParent<T>();
        public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
        public void BroadcastMessage(string methodName, object value = null) => go.BroadcastMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb) Engine.EnabledChanged(mb);
            }
        }

        public bool isActiveAndEnabled => isEnabled && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enabledCalled, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);
        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(routine);
        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, routine);
        public void StopAllCoroutines() => Coroutines.StopAll(this);

        /// <summary>
        /// A pending Invoke runs as a coroutine here, so StopAllCoroutines cancels it, while in
        /// Unity only CancelInvoke does.
        /// </summary>
        public void Invoke(string methodName, float time) => StartCoroutine(InvokeLater(methodName, time));
        IEnumerator InvokeLater(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.CallMessage(this, methodName, null);
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            // No Awake or OnEnable reaches the new object, though Unity sends both to a
            // ScriptableObject as it is created.
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = type.Name;
            Serializer.FillNulls(so);
            return so;
        }
    }
}
