// The host: plays the engine's part for the game's scripts. It registers the scenes in build
// order, runs frames of 1/60 s, turns typed lines into input and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public static partial class Game
    {
        public static readonly List<string> Log = new List<string>();
        public static Action<string> Output = Console.WriteLine;

        /// <summary>Settings: GAME_DATA_DIR (persistentDataPath), GAME_VERSION, GAME_DEV_MODE
        /// (the intro's dev mode), GAME_HOSTS (read by the web request stand-in).</summary>
        public static string Setting(string name, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }

        /// <summary>Starts the game at SplashScene with the given data folder.</summary>
        public static void Start(string dataDir)
        {
            EngineLoop.Reset();
            Log.Clear();
            Application.persistentDataPath = dataDir;
            Application.version = Setting("GAME_VERSION", "1.0.0");
            Resources.Assets = Asset;
            Application.logMessageReceived -= OnLog;
            Application.logMessageReceived += OnLog;
            SceneManager.AddScene("SplashScene", BuildSplashScene);
            SceneManager.AddScene("IntroScene", BuildIntroScene);
            SceneManager.AddScene("LicenseScene", BuildLicenseScene);
            SceneManager.AddScene("LoginScene", BuildLoginScene);
            SceneManager.AddScene("MainMenuScene", BuildMainMenuScene);
            SceneManager.AddScene("GameScene", BuildGameScene);
            SceneManager.LoadScene(0);
            EngineLoop.Frame();
        }

        static void OnLog(string condition, string stackTrace, LogType type)
        {
            string line = (type == LogType.Log ? "log: " : type.ToString().ToLowerInvariant() + ": ") + condition;
            Log.Add(line);
            Output?.Invoke(line);
        }

        public static string SceneName { get { return SceneManager.GetActiveScene().name; } }

        /// <summary>An active object by name or path (inactive ones too when asked); "NAME#N" is
        /// the Nth (from 1) of the objects of that name, in the order the screen lists them.</summary>
        public static GameObject Find(string name, bool includeInactive = false)
        {
            int hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int n))
                return Named(name.Substring(0, hash), includeInactive).ElementAtOrDefault(n - 1);
            GameObject go = GameObject.Find(name);
            if (go != null || !includeInactive) return go;
            return EngineLoop.AllObjects().FirstOrDefault(g => g.name == name);
        }

        static IEnumerable<GameObject> Named(string name, bool includeInactive)
        {
            return AllRoots().SelectMany(r => r.GetComponentsInChildren<Transform>(true)).Select(t => t.gameObject)
                .Where(g => g.name == name && (includeInactive || g.activeInHierarchy));
        }

        static IEnumerable<Transform> AllRoots()
        {
            return EngineLoop.AllObjects().Where(g => g.transform.parent == null).Select(g => g.transform);
        }

        /// <summary>Runs one typed command and returns false on quit.</summary>
        public static bool Do(string line)
        {
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return true;
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "frames": Frames(int.Parse(arg)); break;
                case "seconds": EngineLoop.Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                case "key": Input.PressKey(Enum.Parse<KeyCode>(arg, true)); EngineLoop.Frame(); break;
                case "click": Click(arg); break;
                case "type": { string[] a = arg.Split(' ', 2); Need<InputField>(a[0]).text = a.Length > 1 ? a[1] : ""; EngineLoop.Frame(); break; }
                case "choose": Choose(arg); break;
                case "slide": { string[] a = arg.Split(' ', 2); Need<Slider>(a[0]).value = float.Parse(a[1], CultureInfo.InvariantCulture); EngineLoop.Frame(); break; }
                case "menu": ContextMenu(arg); break;
                case "scene": Open(arg); break;
                case "internet": Application.internetReachability = arg == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; break;
                case "hover": Hover(arg == "" ? null : Find(arg) ?? throw new ArgumentException("no active object " + arg)); break;
                case "point": Point(arg); EngineLoop.Frame(); break;
                case "wclick": Point(arg); WorldClick(arg.Split(' ').Length > 2 ? 1 : 0); break;
                case "drag": { string[] a = arg.Split(' '); Drag(int.Parse(a[0]), float.Parse(a[1], CultureInfo.InvariantCulture), float.Parse(a[2], CultureInfo.InvariantCulture)); break; }
                case "wheel": Input.SetAxis("Mouse ScrollWheel", float.Parse(arg, CultureInfo.InvariantCulture)); EngineLoop.Frame(); break;
                case "show": if (arg != "") { Output?.Invoke(Screen() + Active(arg)); return true; } break;
                case "quit": return false;
                default: Output?.Invoke("unknown command: " + words[0]); return true;
            }
            Output?.Invoke(Screen());
            return !Application.hasQuit;
        }

        static readonly string[] s_BehindLicence = { "LoginScene", "MainMenuScene", "GameScene" };

        /// <summary>Opens a scene directly, as the editor's play button on it does. A scene past
        /// LicenseScene opens only while LicenseScene's controller runs, kept across scenes, so
        /// the licence check stays in force there.</summary>
        static void Open(string name)
        {
            if (s_BehindLicence.Contains(name) && LicenseController.Instance == null)
                throw new ArgumentException(name + " is behind the licence: open LicenseScene first");
            SceneManager.LoadScene(name);
            EngineLoop.Frame();
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n && !Application.hasQuit; i++) EngineLoop.Frame();
        }

        static T Need<T>(string name) where T : Component
        {
            GameObject go = Find(name) ?? throw new ArgumentException("no active object " + name);
            return go.GetComponent<T>() ?? throw new ArgumentException(name + " has no " + typeof(T).Name);
        }

        /// <summary>Picks a dropdown's option by index or text; one it does not hold changes nothing.</summary>
        static void Choose(string arg)
        {
            string[] a = arg.Split(' ', 2);
            Dropdown d = Need<Dropdown>(a[0]);
            string option = a.Length > 1 ? a[1] : "";
            int i = int.TryParse(option, out int k) ? k : d.options.FindIndex(o => o.text == option);
            if (i < 0 || i >= d.options.Count) throw new ArgumentException(a[0] + " has no option " + option);
            d.value = i;
            EngineLoop.Frame();
        }

        public static void Click(string name)
        {
            Button b = Need<Button>(name);
            if (!b.Click()) Output?.Invoke("(" + name + " is not interactable)");
            Send(b.gameObject, EventTriggerType.PointerClick);
            EngineLoop.Frame();
        }

        static GameObject s_Hovered;

        /// <summary>The pointer moves onto a UI object (or off the UI with null): exit and enter
        /// events go to its EventTrigger and pointer handlers, as the EventSystem sends them.</summary>
        public static void Hover(GameObject go)
        {
            if (s_Hovered != null) Send(s_Hovered, EventTriggerType.PointerExit);
            s_Hovered = go;
            if (EventSystem.current != null) EventSystem.current.pointerOver = go;
            if (go != null) Send(go, EventTriggerType.PointerEnter);
            EngineLoop.Frame();
        }

        static void Send(GameObject go, EventTriggerType type)
        {
            var data = new PointerEventData { pointerEnter = go, position = Input.mousePosition };
            foreach (EventTrigger t in go.GetComponents<EventTrigger>())
                foreach (EventTrigger.Entry e in t.triggers.Where(e => e.eventID == type)) e.callback.Invoke(data);
            foreach (IPointerEnterHandler h in go.GetComponents<IPointerEnterHandler>()) if (type == EventTriggerType.PointerEnter) h.OnPointerEnter(data);
            foreach (IPointerExitHandler h in go.GetComponents<IPointerExitHandler>()) if (type == EventTriggerType.PointerExit) h.OnPointerExit(data);
        }

        /// <summary>Puts the pointer over the world point (x, 0, z), off the UI.</summary>
        static void Point(string arg)
        {
            string[] a = arg.Split(' ');
            if (s_Hovered != null) Hover(null);
            if (EventSystem.current != null) EventSystem.current.pointerOver = null;
            Vector3 world = new Vector3(float.Parse(a[0], CultureInfo.InvariantCulture), 0, float.Parse(a[1], CultureInfo.InvariantCulture));
            Input.mousePosition = Camera.main.WorldToScreenPoint(world);
        }

        /// <summary>A press and release of a mouse button where the pointer is.</summary>
        static void WorldClick(int button)
        {
            EngineLoop.Frame();
            Input.SetMouseButton(button, true);
            EngineLoop.Frame();
            Input.SetMouseButton(button, false);
            EngineLoop.Frame();
        }

        /// <summary>A drag with a mouse button by (dx, dy) screen pixels, over ten frames.</summary>
        static void Drag(int button, float dx, float dy)
        {
            Vector3 start = Input.mousePosition;
            Input.SetMouseButton(button, true);
            EngineLoop.Frame();
            for (int i = 1; i <= 10; i++)
            {
                Input.mousePosition = start + new Vector3(dx * i / 10f, dy * i / 10f, 0);
                EngineLoop.Frame();
            }
            Input.SetMouseButton(button, false);
            EngineLoop.Frame();
        }

        /// <summary>Invokes a [ContextMenu] item ("Object/Item name") as the editor would.</summary>
        public static void ContextMenu(string arg)
        {
            string[] a = arg.Split('/', 2);
            GameObject go = Find(a[0], true) ?? throw new ArgumentException("no object " + a[0]);
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.GetCustomAttributes<UnityEngine.ContextMenu>().Any(c => c.menuItem == a[1]))
                    {
                        try { m.Invoke(mb, null); }
                        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                        EngineLoop.Frame();
                        return;
                    }
                }
            }
            throw new ArgumentException("no context menu item " + arg);
        }

        /// <summary>Each active object of that name (or "NAME#N" alone): where it is and how it is
        /// turned, and the active parts under it (icons and bars, which hold no text).</summary>
        static string Active(string name)
        {
            List<GameObject> objects = name.Contains('#') ? new[] { Find(name) }.Where(g => g != null).ToList() : Named(name, false).ToList();
            if (objects.Count == 0) throw new ArgumentException("no active object " + name);
            return string.Concat(objects.Select(g => "\n  at     " + name + ": " + Coords(g.transform.position) + " turned " + Coords(g.transform.eulerAngles)
                + "\n  active " + name + ": " + string.Join(", ", g.GetComponentsInChildren<Transform>().Skip(1).Select(t => t.gameObject.name))));
        }

        static string Coords(Vector3 v)
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", v.x, v.y, v.z);
        }

        /// <summary>What the screen shows: active texts, buttons, inputs and GUI labels.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            sb.AppendLine("== " + SceneName + " (frame " + Time.frameCount + ") ==");
            foreach (Transform root in AllRoots().Where(r => r.gameObject.activeInHierarchy))
            {
                foreach (Component c in root.GetComponentsInChildren<Component>())
                {
                    string name = c.gameObject.name;
                    switch (c)
                    {
                        case Text t when t.enabled && !string.IsNullOrEmpty(t.text): sb.AppendLine("  text   " + name + ": " + t.text.Replace("\n", " / ")); break;
                        case TMPro.TextMeshProUGUI t when !string.IsNullOrEmpty(t.text): sb.AppendLine("  text   " + name + ": " + t.text.Replace("\n", " / ")); break;
                        case Button b: sb.AppendLine("  button " + name + (b.interactable && b.enabled ? "" : " (off)")); break;
                        case InputField i: sb.AppendLine("  input  " + name + ": \"" + i.text + "\""); break;
                        case Dropdown d: sb.AppendLine("  choose " + name + ": " + string.Join(" | ", d.options.Select((o, k) => k == d.value ? "[" + o.text + "]" : o.text))); break;
                        case Slider s: sb.AppendLine("  slider " + name + ": " + s.value.ToString("0.##", CultureInfo.InvariantCulture)); break;
                        case Toggle g: sb.AppendLine("  toggle " + name + ": " + (g.isOn ? "on" : "off")); break;
                    }
                }
            }
            foreach (string label in GUI.s_Labels) sb.AppendLine("  gui    " + label);
            return sb.ToString().TrimEnd();
        }
    }
}
