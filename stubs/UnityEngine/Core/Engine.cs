// Stand-in for the Unity engine: the engine's own side — the frame loop, message dispatch, scenes, destruction and input feeding.
// Not Unity API: the host and the tests drive the game through it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static partial class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly ConcurrentQueue<Action> mainThread = new ConcurrentQueue<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        static int building;
        static List<GameObject> built;
        static string pendingScene;
        static string dataPath;

        internal static event Action<float> OnFixedStep;
        internal static event Action OnUpdate;
        internal static event Action OnReset;

        public static readonly List<string> Logs = new List<string>();
        public static bool LogToConsole;
        public static string ActiveScene { get; private set; } = "";
        public static bool QuitRequested { get; private set; }

        public static string DataPath
        {
            get
            {
                if (dataPath == null) DataPath = Path.Combine(Path.GetTempPath(), "bakso-unity-data");
                return dataPath;
            }
            set
            {
                dataPath = value;
                Directory.CreateDirectory(value);
            }
        }

        // Snapshots of the scene's objects and components, rebuilt only after the hierarchy or a component list changed.
        static int version;
        static readonly Dictionary<Type, (int version, Array items)> snapshots = new Dictionary<Type, (int, Array)>();

        internal static void HierarchyChanged() => version++;
        internal static int Version => version;

        internal static GameObject[] LiveObjects => Snapshot(() => objects.Where(g => !g.destroyed && !g.IsAsset).ToArray());

        // Every live component of type T, active or not.
        internal static T[] Components<T>() => Snapshot(() => LiveObjects.SelectMany(g => g.GetComponents<T>()).ToArray());

        static T[] Snapshot<T>(Func<T[]> build)
        {
            if (snapshots.TryGetValue(typeof(T), out var s) && s.version == version) return (T[])s.items;
            var items = build();
            snapshots[typeof(T)] = (version, items);
            return items;
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            built?.Add(go);
            HierarchyChanged();
        }

        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name, true);
            HierarchyChanged();
            return go;
        }

        // ---------- scenes ----------

        public static void RegisterScene(string name, Action build) => sceneBuilders[name] = build;

        internal static void RequestScene(string name)
        {
            // An unknown scene throws here, while Unity logs this error and carries on without
            // loading.
            if (!sceneBuilders.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            pendingScene = name;
        }

        public static void LoadScene(string name)
        {
            RequestScene(name);
            LoadPendingScene();
        }

        static void LoadPendingScene()
        {
            var name = pendingScene;
            pendingScene = null;
            foreach (var go in LiveObjects.Where(g => g.transform.parent == null && !g.dontDestroy)) DestroyNow(go);
            ActiveScene = name;
            Spawn(sceneBuilders[name]);
        }

        // Builds objects the way a loaded scene holds them: Awake and OnEnable come after all of them exist with their fields set.
        public static void Spawn(Action build)
        {
            var outer = built;
            building++;
            built = new List<GameObject>();
            var mine = built;
            try { build(); }
            finally
            {
                building--;
                built = outer;
                outer?.AddRange(mine);
            }
            if (building == 0)
                foreach (var go in mine.Where(g => g.transform.parent == null || !mine.Contains(g.transform.parent.gameObject)))
                    if (!go.destroyed && go.activeInHierarchy) Activate(go);
        }

        // ---------- lifecycle ----------

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && building == 0 && !c.gameObject.IsAsset && c.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                CallMessage(mb, "Awake", null);
            }
            if (mb.enabled && !mb.enabledCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.enabledCalled = true;
                CallMessage(mb, "OnEnable", null);
            }
        }

        internal static void Activate(GameObject go)
        {
            if (building > 0 || go.IsAsset) return;
            foreach (var t in go.transform.Subtree().ToArray())
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().ToArray())
                    if (!mb.destroyed && t.gameObject.activeInHierarchy) Wake(mb);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            if (go.IsAsset) return;
            foreach (var t in go.transform.Subtree().ToArray())
                foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().ToArray())
                {
                    Coroutines.StopAll(mb);
                    if (mb.enabledCalled)
                    {
                        mb.enabledCalled = false;
                        CallMessage(mb, "OnDisable", null);
                    }
                }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.gameObject == null || mb.gameObject.IsAsset || !mb.gameObject.activeInHierarchy || !mb.awoken) return;
            if (mb.enabled && !mb.enabledCalled)
            {
                mb.enabledCalled = true;
                CallMessage(mb, "OnEnable", null);
            }
            else if (!mb.enabled && mb.enabledCalled)
            {
                mb.enabledCalled = false;
                CallMessage(mb, "OnDisable", null);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay) => pendingDestroy.Add((obj, Time.time + delay));

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            HierarchyChanged();
            switch (obj)
            {
                case GameObject go:
                    foreach (var t in go.transform.Subtree().Reverse().ToArray())
                    {
                        foreach (var c in t.gameObject.components.ToArray()) DestroyComponent(c);
                        t.gameObject.destroyed = true;
                    }
                    go.transform.parent?.children.Remove(go.transform);
                    objects.RemoveAll(g => g.destroyed);
                    HierarchyChanged();
                    break;
                // Destroying a Transform takes its whole game object here, while Unity refuses to
                // destroy a Transform component and logs an error instead.
                case Transform t:
                    DestroyNow(t.gameObject);
                    break;
                case Component c:
                    DestroyComponent(c);
                    c.gameObject.RemoveComponent(c);
                    break;
                // A ScriptableObject or any other non-component Object is only marked destroyed
                // here, with no OnDisable or OnDestroy, though Unity sends both to a
                // ScriptableObject.
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
                if (mb.enabledCalled)
                {
                    mb.enabledCalled = false;
                    CallMessage(mb, "OnDisable", null);
                }
                if (mb.awoken) CallMessage(mb, "OnDestroy", null);
            }
            c.destroyed = true;
        }

        // ---------- messages ----------

        static MethodInfo FindMessage(Type type, string name)
        {
            if (messageCache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition);
            return messageCache[(type, name)] = m;
        }

        internal static void CallMessage(MonoBehaviour mb, string name, object arg)
        {
            var m = FindMessage(mb.GetType(), name);
            if (m == null) return;
            try
            {
                var result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is System.Collections.IEnumerator routine && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
        }

        internal static void Message(GameObject go, string method, object arg)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
                if (!mb.destroyed) CallMessage(mb, method, arg);
        }

        // ---------- frame loop ----------

        static IEnumerable<MonoBehaviour> Running() => Components<MonoBehaviour>().Where(mb => mb.gameObject.activeInHierarchy);

        static void Broadcast(string message, Func<MonoBehaviour, bool> which)
        {
            foreach (var mb in Running())
                if (!mb.destroyed && mb.enabledCalled && which(mb) && mb.gameObject.activeInHierarchy) CallMessage(mb, message, null);
        }

        public static void RunOnMainThread(Action action) => mainThread.Enqueue(action);

        static readonly System.Diagnostics.Stopwatch frameClock = System.Diagnostics.Stopwatch.StartNew();

        // The frame runs as a task on the main-thread scheduler, so continuations the scripts chain with ContinueWith
        // (which take TaskScheduler.Current) come back to the frame loop instead of running on another thread.
        // Frames run as fast as they can, but while a web request is on the network a frame waits out its real duration,
        // as in Unity, so game time does not run ahead of the answer (nor of the scripts' timeouts).
        public static void Step(float dt = 1f / 60f)
        {
            while (System.Threading.Volatile.Read(ref webRequestsInFlight) > 0 && frameClock.Elapsed.TotalSeconds < dt)
                System.Threading.Thread.Sleep(1);
            frameClock.Restart();
            var frame = new Task(() => Frame(dt));
            frame.RunSynchronously(MainThreadScheduler.Instance);
            if (frame.IsFaulted) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(frame.Exception.InnerException).Throw();
        }

        sealed class MainThreadScheduler : TaskScheduler
        {
            internal static readonly MainThreadScheduler Instance = new MainThreadScheduler();
            protected override void QueueTask(Task task) => mainThread.Enqueue(() => TryExecuteTask(task));
            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => TryExecuteTask(task);
            protected override IEnumerable<Task> GetScheduledTasks() => new Task[0];
        }

        static void Frame(float dt)
        {
            Time.Advance(dt);
            Time.fixedAccumulator += Time.deltaTime;
            if (Time.fixedAccumulator >= Time.fixedDeltaTime) StartNewScripts();   // as Unity: Start before the first FixedUpdate and physics messages
            while (Time.fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                Time.fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Broadcast("FixedUpdate", mb => mb.started);
                OnFixedStep?.Invoke(Time.fixedDeltaTime);
                Coroutines.ResumeFixed();
                Time.inFixedStep = false;
            }
            while (mainThread.TryDequeue(out var action))
            {
                try { action(); } catch (Exception e) { Debug.LogException(e); }
            }
            StartNewScripts();
            Broadcast("Update", mb => mb.started);
            Coroutines.ResumeFrame();
            OnUpdate?.Invoke();
            Broadcast("LateUpdate", mb => mb.started);
            Coroutines.ResumeEndOfFrame();
            foreach (var d in pendingDestroy.Where(d => d.at <= Time.time).ToList())
            {
                pendingDestroy.Remove(d);
                DestroyNow(d.obj);
            }
            if (pendingScene != null) LoadPendingScene();
            Input.EndFrame();
        }

        static void StartNewScripts()
        {
            foreach (var mb in Running())
                if (!mb.started && mb.awoken && mb.enabledCalled && !mb.destroyed)
                {
                    mb.started = true;
                    CallMessage(mb, "Start", null);
                }
        }

        public static void Run(float seconds, float dt = 1f / 60f)
        {
            for (float t = 0f; t < seconds - 1e-5f && !QuitRequested; t += dt) Step(dt);
        }

        public static void RunUntil(Func<bool> condition, float maxSeconds, float dt = 1f / 60f)
        {
            for (float t = 0f; t < maxSeconds && !condition(); t += dt) Step(dt);
        }

        internal static void RequestQuit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            // Only OnApplicationQuit is sent, and nothing is disabled or destroyed, while Unity
            // follows the quit with OnDisable and OnDestroy on its scripts. Run stops stepping
            // once QuitRequested is set, but Step itself still runs frames.
            foreach (var mb in Running().ToArray()) if (!mb.destroyed) CallMessage(mb, "OnApplicationQuit", null);
        }

        public static void Quit() => RequestQuit();

        public static void Pause(bool paused)
        {
            foreach (var mb in Running().ToArray()) if (!mb.destroyed) CallMessage(mb, "OnApplicationPause", paused);
        }

        // ---------- input ----------

        public static void Press(KeyCode key) => Input.Press(key);
        public static void SetAxis(string axis, float value) => Input.SetAxis(axis, value);

        // ---------- reset (tests) ----------

        public static void Reset()
        {
            foreach (var go in objects.Where(g => !g.destroyed && g.transform.parent == null).ToArray()) DestroyNow(go);
            objects.Clear();
            pendingDestroy.Clear();
            sceneBuilders.Clear();
            while (mainThread.TryDequeue(out _)) { }
            Coroutines.Clear();
            pendingScene = null;
            ActiveScene = "";
            QuitRequested = false;
            Logs.Clear();
            Time.Reset();
            Input.EndFrame();
            OnReset?.Invoke();
        }
    }
}
