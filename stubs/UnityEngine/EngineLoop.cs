// Stand-in for the Unity engine (not Unity's code): the player loop that the host drives. One
// Frame() runs, as Unity does: scene load asked for last frame, Start, Update, coroutines,
// LateUpdate, OnGUI, end-of-frame coroutines, destroys; then time moves on by a fixed step.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<(Object obj, float at)> s_ToDestroy = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();
        static List<Behaviour> s_Deferred;

        /// <summary>Clears every object and the clock, as a fresh start of the program.</summary>
        public static void Reset()
        {
            // Objects of the last run are gone: references kept in statics compare equal to null.
            foreach (GameObject go in s_Objects) { go.m_Destroyed = true; go.m_Components.ForEach(c => c.m_Destroyed = true); }
            s_Objects.Clear();
            s_ToDestroy.Clear();
            s_Deferred = null;
            Time.Reset();
            Input.Clear();
            SceneManagement.SceneManager.Reset();
            Application.s_Quit = false;
        }

        internal static void Register(GameObject go) { s_Objects.Add(go); }
        /// <summary>Every live object, in creation order.</summary>
        public static IEnumerable<GameObject> AllObjects() { return s_Objects.Where(g => !g.m_Destroyed).ToList(); }

        internal static MethodInfo Message(Type t, string name)
        {
            if (!s_Messages.TryGetValue((t, name), out MethodInfo m))
            {
                for (Type b = t; b != null && m == null && b != typeof(MonoBehaviour); b = b.BaseType)
                {
                    m = b.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                s_Messages[(t, name)] = m;
            }
            return m;
        }

        /// <summary>While building a scene or a clone, Awake and OnEnable wait until the whole of
        /// it is in place, as when Unity loads a scene file.</summary>
        public static IDisposable Deferring()
        {
            bool outer = s_Deferred == null;
            if (outer) s_Deferred = new List<Behaviour>();
            return new Done(() =>
            {
                if (!outer) return;
                List<Behaviour> list = s_Deferred;
                s_Deferred = null;
                foreach (Behaviour b in list) Wake(b);
            });
        }

        sealed class Done : IDisposable
        {
            readonly Action m_Action;
            public Done(Action a) { m_Action = a; }
            public void Dispose() { m_Action(); }
        }

        internal static void Added(Component c)
        {
            if (!(c is Behaviour b)) return;
            if (s_Deferred != null) s_Deferred.Add(b);
            else Wake(b);
        }

        static void Wake(Behaviour b)
        {
            if (b.m_Destroyed || !b.gameObject.activeInHierarchy) return;
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                (b as MonoBehaviour)?.Send("Awake");
            }
            if (b.m_Enabled && !b.m_EnableCalled && b.gameObject.activeInHierarchy)
            {
                b.m_EnableCalled = true;
                (b as MonoBehaviour)?.Send("OnEnable");
            }
        }

        static IEnumerable<Behaviour> Behaviours(GameObject go)
        {
            foreach (Component c in go.m_Components.ToList()) if (c is Behaviour b) yield return b;
            foreach (Transform child in go.transform.m_Children.ToList())
                foreach (Behaviour b in Behaviours(child.gameObject)) yield return b;
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (Behaviour b in Behaviours(go).ToList())
            {
                if (nowActive)
                {
                    if (s_Deferred != null) s_Deferred.Add(b); else Wake(b);
                }
                else Disable(b);
            }
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (enabled) Wake(b); else Disable(b);
        }

        static void Disable(Behaviour b)
        {
            if (b is MonoBehaviour mb) { foreach (Coroutine c in mb.m_Coroutines) c.m_Done = true; mb.m_Coroutines.Clear(); }
            if (!b.m_EnableCalled) return;
            b.m_EnableCalled = false;
            (b as MonoBehaviour)?.Send("OnDisable");
        }

        internal static void QueueDestroy(Object obj, float at) { s_ToDestroy.Add((obj, at)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (Behaviour b in Behaviours(go).ToList())
                {
                    if (b.m_EnableCalled) Disable(b);
                    if (b.m_Awoken) (b as MonoBehaviour)?.Send("OnDestroy");
                }
                foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) t.gameObject.m_Destroyed = true;
                foreach (Component c in go.GetComponentsInChildren<Component>(true)) c.m_Destroyed = true;
                go.transform.m_Parent?.m_Children.Remove(go.transform);
                s_Objects.RemoveAll(o => o.m_Destroyed);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b)
                {
                    Disable(b);
                    if (b.m_Awoken) (b as MonoBehaviour)?.Send("OnDestroy");
                }
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }

        static List<MonoBehaviour> Running()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in s_Objects.ToList())
            {
                if (go.m_Destroyed || go.transform.m_Parent != null || !go.activeInHierarchy) continue;
                foreach (Behaviour b in Behaviours(go)) if (b is MonoBehaviour mb) list.Add(mb);
            }
            return list;
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour mb in Running())
            {
                if (mb.m_Destroyed || !mb.m_Enabled || !mb.gameObject.activeInHierarchy || !mb.m_Started) continue;
                mb.Send(message);
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour mb in Running())
            {
                foreach (Coroutine c in mb.m_Coroutines.ToList())
                {
                    if (!c.m_Done && !mb.m_Destroyed && mb.gameObject.activeInHierarchy && c.Ready(endOfFrame)) c.Step();
                }
                mb.m_Coroutines.RemoveAll(c => c.m_Done);
            }
        }

        /// <summary>Runs one frame of the game.</summary>
        public static void Frame()
        {
            SceneManagement.SceneManager.LoadPending();
            foreach (MonoBehaviour mb in Running())
            {
                if (mb.m_Started || !mb.m_Enabled || mb.m_Destroyed || !mb.gameObject.activeInHierarchy) continue;
                mb.m_Started = true;
                mb.Send("Start");
            }
            Each("Update");
            RunCoroutines(false);
            Each("LateUpdate");
            GUI.s_Labels.Clear();
            Each("OnGUI");
            RunCoroutines(true);
            foreach (var d in s_ToDestroy.Where(d => d.at <= Time.time + 1e-4f).ToList())
            {
                s_ToDestroy.Remove(d);
                DestroyNow(d.obj);
            }
            Input.Clear();
            Time.Advance(FrameTime);
        }

        /// <summary>Runs frames for the given number of seconds of unscaled time.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime) && !Application.s_Quit; i++) Frame();
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; } = EngineLoop.FrameTime;
        public static float unscaledDeltaTime { get { return EngineLoop.FrameTime; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Reset() { timeScale = 1f; time = 0f; frameCount = 0; deltaTime = EngineLoop.FrameTime; }
        internal static void Advance(float step)
        {
            deltaTime = step * timeScale;
            time += deltaTime;
            frameCount++;
        }
    }
}
