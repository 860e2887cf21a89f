// Stand-in for the Unity engine (not Unity's code): Application, Debug, Input, Screen, Cursor,
// PlayerPrefs (kept in a file under persistentDataPath), Resources (files under Resources/ beside
// the build), TextAsset and JsonUtility (Unity's rules over Newtonsoft.Json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        internal static bool s_Quit;
        static string s_DataPath;

        /// <summary>Set by the host from its settings.</summary>
        public static string persistentDataPath
        {
            get { return s_DataPath ?? Path.Combine(Path.GetTempPath(), "game-data"); }
            set { s_DataPath = value; Directory.CreateDirectory(value); PlayerPrefs.s_Values = null; }
        }
        public static string version { get; set; } = "1.0.0";
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool hasQuit { get { return s_Quit; } }

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        /// <summary>
        /// Only sets hasQuit and logs a line; Unity's Quit ends the player.
        /// </summary>
        public static void Quit() { s_Quit = true; Debug.Log("Application.Quit"); }

        internal static void Log(object message, LogType type)
        {
            string text = message?.ToString() ?? "Null";
            // The stack trace is always empty, and when a subscriber exists the message goes only
            // to it and not to the console. Unity passes a stack trace and still writes its own
            // log.
            if (logMessageReceived != null) logMessageReceived(text, "", type);
            else Console.WriteLine("[" + type + "] " + text);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Application.Log(message, LogType.Log); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Application.Log(message, LogType.Warning); }
        public static void LogError(object message) { Application.Log(message, LogType.Error); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception e) { Application.Log(e, LogType.Exception); }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    /// <summary>Input state for one frame, set by the host before the frame runs.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_KeysHeld = new HashSet<KeyCode>();
        static readonly bool[] s_Down = new bool[3], s_Up = new bool[3], s_Held = new bool[3];
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }
        /// <summary>
        /// Always 0 and GetTouch always throws, so no touch input can be fed in, unlike Unity on
        /// touch devices.
        /// </summary>
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException(nameof(index)); }

        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
        public static bool GetKey(KeyCode key) { return s_KeysHeld.Contains(key) || s_KeysDown.Contains(key); }
        public static bool anyKeyDown { get { return s_KeysDown.Count > 0 || s_Down.Any(d => d); } }
        public static bool GetMouseButtonDown(int button) { return s_Down[button]; }
        public static bool GetMouseButtonUp(int button) { return s_Up[button]; }
        public static bool GetMouseButton(int button) { return s_Held[button] || s_Down[button]; }
        /// <summary>
        /// An axis that was never set reads as 0 here; Unity throws an ArgumentException for an
        /// axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) { return s_Axes.TryGetValue(axisName, out float v) ? v : 0f; }

        /// <summary>For the host: a key pressed in the coming frame.</summary>
        public static void PressKey(KeyCode key) { s_KeysDown.Add(key); }
        /// <summary>For the host: a key held (or released) from the coming frame on.</summary>
        public static void HoldKey(KeyCode key, bool held) { if (held) s_KeysHeld.Add(key); else s_KeysHeld.Remove(key); }
        /// <summary>For the host: a mouse button pressed (true) or released (false) in the coming frame.</summary>
        public static void SetMouseButton(int button, bool pressed)
        {
            if (pressed) s_Down[button] = true; else s_Up[button] = true;
            s_Held[button] = pressed;
        }
        /// <summary>For the host: an axis value (e.g. "Mouse ScrollWheel") for the coming frame.</summary>
        public static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }

        internal static void Clear()
        {
            s_KeysDown.Clear();
            Array.Clear(s_Down); Array.Clear(s_Up);
            s_Axes.Clear();
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public enum CursorMode { Auto, ForceSoftware }
    public static class Cursor
    {
        /// <summary>
        /// Does nothing; Unity changes the mouse cursor image.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> s_Values;
        static string FileName { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = File.Exists(FileName)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FileName))
                        : new Dictionary<string, object>();
                }
                return s_Values;
            }
        }

        /// <summary>
        /// Writes the file on every set, whereas Unity keeps changes in memory until Save is called
        /// or the application quits.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) ? Convert.ToString(v) : defaultValue; }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) ? Convert.ToInt32(v) : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) ? Convert.ToSingle(v) : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void Save() { File.WriteAllText(FileName, JsonConvert.SerializeObject(Values)); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>Loads what the game keeps under src/Resources, copied beside the build.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        /// <summary>Assets kept only as editor files (prefabs), given by the host by path when no file is found.</summary>
        public static Func<string, Type, Object> Assets;
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        static string FindFile(string path)
        {
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
        }

        static Object FromFile(string file, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            if (type == typeof(TextAsset) || (type == typeof(Object) && file.EndsWith(".txt")))
                return new TextAsset { name = name, text = File.ReadAllText(file) };
            if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(Object))
            {
                Texture2D tex = new Texture2D(2, 2) { name = name };
                tex.LoadImage(File.ReadAllBytes(file));
                if (type == typeof(Texture2D)) return tex;
                // When the asked type is Object, an image comes back as a Sprite; Unity gives the
                // Texture2D, the asset's main object.
                return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            if (!s_Cache.TryGetValue(key, out Object o))
            {
                string file = FindFile(path);
                o = file == null ? null : FromFile(file, type);
                s_Cache[key] = o;
            }
            return o ?? Assets?.Invoke(path, type);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).OrderBy(f => f).Select(f => FromFile(f, typeof(T))).OfType<T>().ToArray();
        }
    }

    /// <summary>Unity's JSON rules: public and [SerializeField] fields, no properties.</summary>
    public static class JsonUtility
    {
        sealed class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                // Private [SerializeField] fields declared in a base class are missed, because
                // GetFields does not return a base type's private fields; Unity serializes them.
                return objectType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                    .Cast<MemberInfo>().ToList();
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_Settings);
        }
        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, s_Settings); }
    }
}
