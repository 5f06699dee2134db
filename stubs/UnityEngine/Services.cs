// Stands in for Unity's player services: Input, Time, Application, PlayerPrefs, Resources, TextAsset, Camera, Screen, Debug, Analytics, PerformanceReporting.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None = 0, Escape = 27, Space = 32, Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, R = 114 }
    public struct Touch { public Vector2 position; public TouchPhase phase; }

    public static class Input
    {
        internal static bool s_next;
        internal static Vector2 s_nextPos;
        internal static TouchPhase s_nextPhase;
        internal static readonly List<KeyCode> s_nextKeys = new List<KeyCode>();
        static List<KeyCode> s_keys = new List<KeyCode>(), s_upKeys = new List<KeyCode>();
        static bool s_touch;
        static TouchPhase s_phase;
        static Vector3 s_mouse;

        internal static void NextFrame()
        {
            s_upKeys = s_keys;
            s_keys = new List<KeyCode>(s_nextKeys);
            s_nextKeys.Clear();
            s_touch = s_next;
            s_next = false;
            if (!s_touch) return;
            s_phase = s_nextPhase;
            s_mouse = s_nextPos;
        }
        internal static void Clear()
        {
            s_next = s_touch = false;
            s_nextKeys.Clear(); s_keys.Clear(); s_upKeys.Clear();
            s_mouse = Vector3.zero;
        }

        /// <summary>
        /// Keys listed for a frame make both GetKeyDown and GetKey true for that frame only, and
        /// GetKeyUp true on the next one, whereas in Unity GetKey stays true for as long as a key
        /// is held and GetKeyUp is true on the release frame.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => s_keys.Contains(key);
        public static bool GetKey(KeyCode key) => s_keys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_upKeys.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && s_touch && s_phase == TouchPhase.Began;
        public static bool GetMouseButton(int button) => button == 0 && s_touch && s_phase != TouchPhase.Ended && s_phase != TouchPhase.Canceled;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_touch && s_phase == TouchPhase.Ended;
        public static Vector3 mousePosition => s_mouse;
        public static int touchCount => s_touch ? 1 : 0;
        /// <summary>
        /// The index is ignored, unlike Unity, which throws for an index at or past touchCount.
        /// </summary>
        public static Touch GetTouch(int index) => new Touch { position = s_mouse, phase = s_phase };
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = 1f / 60f;
        /// <summary>
        /// Fixed at Unity's default of 0.02 and cannot be set, unlike Unity's settable value.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
    }

    public static class Screen
    {
        /// <summary>
        /// Screen size is fixed at 1080 by 1920 rather than read from the display as in Unity.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { English = 10, Russian = 30 }

    public static class Application
    {
        public static void Quit() => Engine.s_quit = true;
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
        public static string identifier => "com.example.game";
        public static NetworkReachability internetReachability => Engine.Online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        public static SystemLanguage systemLanguage =>
            (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ru") ? SystemLanguage.Russian : SystemLanguage.English;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("ERROR: " + message);
    }

    // Kept as lines "type<TAB>key<TAB>value" (type i, f or s; key and value escaped), in the file named by PLAYERPREFS.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_data;
        static string s_path;

        static Dictionary<string, object> Data
        {
            get { if (s_data == null) Reset(Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt"); return s_data; }
        }
        internal static void Reset(string path)
        {
            s_path = path;
            s_data = new Dictionary<string, object>();
            if (path == null || !File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                string v = Unescape(p[2]);
                s_data[Unescape(p[1])] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
                                       : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
            }
        }
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length) { c = s[++i]; c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c; }
                b.Append(c);
            }
            return b.ToString();
        }

        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Data.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Data[key] = value;
        public static void SetFloat(string key, float value) => Data[key] = value;
        public static void SetString(string key, string value) => Data[key] = value;
        public static void DeleteAll() => Data.Clear();
        public static void Save()
        {
            if (s_data == null || s_path == null) return;
            StringBuilder b = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in s_data)
            {
                string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                b.Append(t).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
            }
            File.WriteAllText(s_path, b.ToString());
        }
    }

    public static class Resources
    {
        public static Object Load(string path) => Engine.ResourceLoader?.Invoke(path);
        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float aspect => (float)Screen.width / Screen.height;

        static Camera s_main;
        bool IsMain => this && m_go.Live && enabled && m_go.tag == "MainCamera";
        public static Camera main
        {
            get
            {
                if (s_main != null && s_main.IsMain) return s_main;
                foreach (Camera c in Object.FindObjectsOfType<Camera>()) if (c.IsMain) return s_main = c;
                return null;
            }
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // Always maps as an orthographic camera, even when orthographic is false, where Unity
            // would use a perspective projection.
            Vector3 local = new Vector3((position.x / Screen.width * 2f - 1f) * orthographicSize * aspect, (position.y / Screen.height * 2f - 1f) * orthographicSize, position.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((v.x / (orthographicSize * aspect) + 1f) / 2f * Screen.width, (v.y / orthographicSize + 1f) / 2f * Screen.height, v.z);
        }
        public Ray ScreenPointToRay(Vector3 position) => new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.rotation * Vector3.forward);
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static bool enabled { get; set; } = true;
        public static bool deviceStatsEnabled { get; set; } = true;
    }
    public static class PerformanceReporting
    {
        public static bool enabled { get; set; } = true;
    }
}
