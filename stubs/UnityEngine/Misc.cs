// Stand-in for UnityEngine's Time, Input, Debug, Application, PlayerPrefs, Social, inspector attributes and enums (the Unity engine is the host; this is a plain replacement).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Time
    {
        internal static double t, ut, ft;
        internal static float dt, udt;
        internal static bool inFixed;
        public static float time => (float)(inFixed ? ft : t);
        public static float deltaTime => inFixed ? fixedDeltaTime : dt;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        public static float unscaledTime => (float)ut;
        public static float unscaledDeltaTime => udt;
        public static float realtimeSinceStartup => (float)ut;
        public static float fixedTime => (float)ft;
        public static int frameCount { get; internal set; }
        internal static void Reset() { t = ut = ft = 0; dt = udt = 0; inFixed = false; fixedDeltaTime = 0.02f; timeScale = 1; frameCount = 0; }
    }

    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static HashSet<string> buttonsNext = new HashSet<string>(), buttonsNow = new HashSet<string>(), buttonsPrev = new HashSet<string>();
        internal static HashSet<KeyCode> keysNext = new HashSet<KeyCode>(), keysNow = new HashSet<KeyCode>(), keysPrev = new HashSet<KeyCode>();
        internal static void BeginFrame() { buttonsNow.UnionWith(buttonsNext); buttonsNext.Clear(); keysNow.UnionWith(keysNext); keysNext.Clear(); }
        internal static void EndFrame() { buttonsPrev = buttonsNow; buttonsNow = new HashSet<string>(); keysPrev = keysNow; keysNow = new HashSet<KeyCode>(); }
        internal static void Reset() { axes.Clear(); buttonsNext.Clear(); buttonsNow.Clear(); buttonsPrev.Clear(); keysNext.Clear(); keysNow.Clear(); keysPrev.Clear(); }
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetButtonDown(string buttonName) => buttonsNow.Contains(buttonName);
        public static bool GetButton(string buttonName) => buttonsNow.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => buttonsPrev.Contains(buttonName) && !buttonsNow.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => keysNow.Contains(key);
        public static bool GetKey(KeyCode key) => keysNow.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysPrev.Contains(key) && !keysNow.Contains(key);
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public static class Debug
    {
        public static bool isDebugBuild => false;
        public static void Log(object message) => Console.WriteLine(message ?? "Null");
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + (message ?? "Null"));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + (message ?? "Null"));
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0, bool depthTest = true) { }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Application
    {
        public static void Quit() => UnityHost.QuitRequested = true;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => true;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string version => "1.0";
        public static string persistentDataPath
        {
            get { var p = Path.Combine(Path.GetTempPath(), "unityhost"); Directory.CreateDirectory(p); return p; }
        }
    }

    // Kept in the file UnityHost.PrefsPath names (JSON, one map per value type); loaded on first use, written after each change.
    public static class PlayerPrefs
    {
        class Store { public Dictionary<string, int> i = new Dictionary<string, int>(); public Dictionary<string, float> f = new Dictionary<string, float>(); public Dictionary<string, string> s = new Dictionary<string, string>(); }
        static Store data;
        static readonly JsonSerializerOptions opts = new JsonSerializerOptions { IncludeFields = true, NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals };
        internal static void Drop() => data = null;
        static Store D
        {
            get
            {
                if (data != null) return data;
                var p = UnityHost.PrefsPath;
                var text = p != null && File.Exists(p) ? File.ReadAllText(p) : string.Empty;
                data = text.Trim().Length > 0 ? JsonSerializer.Deserialize<Store>(text, opts) ?? new Store() : new Store();
                return data;
            }
        }
        static void Write() { var p = UnityHost.PrefsPath; if (p != null) File.WriteAllText(p, JsonSerializer.Serialize(D, opts)); }
        static void Remove(string key) { D.i.Remove(key); D.f.Remove(key); D.s.Remove(key); }
        public static void SetInt(string key, int value) { Remove(key); D.i[key] = value; Write(); }
        public static void SetFloat(string key, float value) { Remove(key); D.f[key] = value; Write(); }
        public static void SetString(string key, string value) { Remove(key); D.s[key] = value; Write(); }
        public static int GetInt(string key, int defaultValue = 0) => D.i.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => D.f.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => D.s.TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => D.i.ContainsKey(key) || D.f.ContainsKey(key) || D.s.ContainsKey(key);
        public static void DeleteKey(string key) { Remove(key); Write(); }
        public static void DeleteAll() { data = new Store(); Write(); }
        public static void Save() => Write();
    }

    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated => false;
            public string userName => "";
            public string id => "0";
            public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
        }
        class LocalPlatform : ISocialPlatform
        {
            public ILocalUser localUser { get; } = new LocalUser();
            public void Authenticate(ILocalUser user, Action<bool> callback) => user.Authenticate(callback);
            public void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(false);
            public void ShowLeaderboardUI() { }
        }
        static ISocialPlatform active;
        public static ISocialPlatform Active { get => active ??= new LocalPlatform(); set => active = value; }
        public static ILocalUser localUser => Active.localUser;
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }

    // ---- attributes ----
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public abstract class PropertyAttribute : Attribute { }
    public class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    public class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute() { height = 8; } public SpaceAttribute(float height) { this.height = height; } }
    public class MultilineAttribute : PropertyAttribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
    public class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    public class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    public class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute { public readonly Type[] types; public RequireComponent(params Type[] types) { this.types = types; } }
    public class DisallowMultipleComponent : Attribute { }
    public class ExecuteInEditMode : Attribute { }
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
    public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        string id { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void Authenticate(ILocalUser user, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
    }
}
