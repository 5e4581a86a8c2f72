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
        internal static double t, ft;
        internal static float dt;
        internal static bool inFixed;
        public static float time => (float)(inFixed ? ft : t);
        public static float deltaTime => inFixed ? fixedDeltaTime : dt;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }
        internal static void Reset() { t = ft = 0; dt = 0; inFixed = false; fixedDeltaTime = 0.02f; timeScale = 1; frameCount = 0; }
    }

    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static HashSet<string> buttonsNext = new HashSet<string>(), buttonsNow = new HashSet<string>();
        internal static HashSet<KeyCode> keysNext = new HashSet<KeyCode>(), keysNow = new HashSet<KeyCode>();
        internal static void BeginFrame() { buttonsNow.UnionWith(buttonsNext); buttonsNext.Clear(); keysNow.UnionWith(keysNext); keysNext.Clear(); }
        internal static void EndFrame() { buttonsNow = new HashSet<string>(); keysNow = new HashSet<KeyCode>(); }
        internal static void Reset() { axes.Clear(); buttonsNext.Clear(); buttonsNow.Clear(); keysNext.Clear(); keysNow.Clear(); }
        /// <summary>
        /// An axis name never given to UnityHost.SetAxis reads as 0 here, where Unity throws an
        /// ArgumentException for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
        /// <summary>
        /// An unknown button name gives false here; Unity throws an ArgumentException for a button
        /// not defined in its input settings.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => buttonsNow.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => keysNow.Contains(key);
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message ?? "Null");
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + (message ?? "Null"));
        public static void LogError(object message) => Console.WriteLine("Error: " + (message ?? "Null"));
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
        /// <summary>
        /// This draws nothing; Unity draws the line in the Scene view for the given duration.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0, bool depthTest = true) { }
    }

    public static class Application
    {
        /// <summary>
        /// This only raises UnityHost.QuitRequested and the stub keeps running, whereas a Unity
        /// player shuts down and the Unity editor ignores the call.
        /// </summary>
        public static void Quit() => UnityHost.QuitRequested = true;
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
        public static void DeleteAll() { data = new Store(); Write(); }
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
            public void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(false);
        }
        static ISocialPlatform active;
        public static ISocialPlatform Active { get => active ??= new LocalPlatform(); set => active = value; }
        public static ILocalUser localUser => Active.localUser;
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
    }

    // ---- attributes ----
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public abstract class PropertyAttribute : Attribute { }
    /// <summary>
    /// These attribute constructors discard their arguments, whereas Unity keeps them in public
    /// readonly fields such as header, min, max and tooltip.
    /// </summary>
    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } }
    public class MultilineAttribute : PropertyAttribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
    public class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute { public readonly Type[] types; public RequireComponent(params Type[] types) { this.types = types; } }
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
        void ReportScore(long score, string board, Action<bool> callback);
    }
}
