// Stand-in for the Unity engine: Time, Input, Application, Screen, Cursor, SystemInfo and Debug.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;
        internal static float fixedAccumulator;

        public static float time { get; private set; }
        // As in Unity, inside the fixed step (FixedUpdate, WaitForFixedUpdate) deltaTime is the fixed step.
        public static float deltaTime { get => inFixedStep ? fixedDeltaTime : frameDeltaTime; private set => frameDeltaTime = value; }
        static float frameDeltaTime;
        internal static bool inFixedStep;
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        /// <summary>
        /// This equals time and is never reset, while in Unity it restarts from zero when a scene
        /// loads.
        /// </summary>
        public static float timeSinceLevelLoad => time;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// This equals time here, while Unity's fixedTime advances only in fixedDeltaTime steps, at
        /// each fixed update.
        /// </summary>
        public static float fixedTime => time;
        public static int frameCount { get; private set; }
        public static float timeScale { get => scale; set => scale = Mathf.Max(0f, value); }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * scale;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
            time += deltaTime;
        }

        internal static void Reset()
        {
            scale = 1f;
            fixedAccumulator = time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
            fixedDeltaTime = 0.02f;
            inFixedStep = false;
            frameCount = 0;
        }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        internal static void Press(KeyCode key) => down.Add(key);
        internal static void SetAxis(string axis, float value) => axes[axis] = value;
        internal static void EndFrame()
        {
            down.Clear();
            axes.Clear();
        }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// A key reads as held only in the frame it was pressed, because EndFrame clears the set,
        /// while Unity's GetKey stays true for every frame the key is down.
        /// </summary>
        public static bool GetKey(KeyCode key) => down.Contains(key);
        /// <summary>
        /// This always returns false, while Unity returns true in the frame the key is released.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) => false;
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButton(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool anyKeyDown => down.Count > 0;
        /// <summary>
        /// The position is fixed at the screen centre whatever the pointer does, while Unity
        /// reports the pointer's pixel position.
        /// </summary>
        public static Vector3 mousePosition => new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    public enum RuntimePlatform { WindowsPlayer = 2, LinuxPlayer = 13, Android = 11, IPhonePlayer = 8, WindowsEditor = 7 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string version { get; set; } = "1.0";
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string persistentDataPath => Engine.DataPath;
        public static int targetFrameRate { get; set; } = -1;
        public static void Quit() => Engine.RequestQuit();
        /// <summary>
        /// This only writes a log line, while Unity opens the URL with the system's browser or
        /// handler.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; set; } = Environment.MachineName + "-device";
        public static string deviceModel => "PC";
    }

    public static class Debug
    {
        static void Write(string level, object message)
        {
            var line = level + message;
            lock (Engine.Logs)
            {
                Engine.Logs.Add(line);
                if (Engine.LogToConsole) Console.WriteLine(line);
            }
        }

        public static void Log(object message) => Write("", message);
        public static void Log(object message, Object context) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogWarning(object message, Object context) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogError(object message, Object context) => Write("Error: ", message);
        public static void LogException(Exception exception) => Write("Exception: ", exception);
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning: ", string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => Write("Error: ", string.Format(format, args));
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }
}
