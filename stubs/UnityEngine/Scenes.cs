// Stand-in for the Unity engine (not Unity's code): scenes in build order. The host registers
// each scene with the code that builds its objects; a load asked for in a frame takes effect at
// the start of the next one (an asynchronous one a few frames later), destroying the old
// scene's objects but those kept by DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> s_Scenes = new List<(string, Action)>();
        internal static int s_Current = -1;
        static int s_Pending = -1;
        static AsyncOperation s_Operation;
        /// <summary>Frames an asynchronous load takes before the scene activates; its progress
        /// rises to 0.9 meanwhile, as Unity's does.</summary>
        const int AsyncFrames = 3;
        static int s_Frames;

        /// <summary>Adds a scene to the build order (for the host).</summary>
        public static void AddScene(string name, Action build) { s_Scenes.Add((name, build)); }

        internal static void Reset() { s_Scenes.Clear(); s_Current = -1; s_Pending = -1; s_Operation = null; }

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = s_Current, name = s_Current >= 0 ? s_Scenes[s_Current].name : "" };
        }

        static int IndexOf(string name)
        {
            int i = s_Scenes.FindIndex(s => s.name == name);
            if (i < 0) throw new ArgumentException("Scene '" + name + "' is not in the build");
            return i;
        }

        public static void LoadScene(int sceneBuildIndex) { s_Pending = sceneBuildIndex; s_Frames = 0; }
        public static void LoadScene(string sceneName) { LoadScene(IndexOf(sceneName)); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex);
            s_Frames = AsyncFrames;
            return s_Operation = new AsyncOperation();
        }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(IndexOf(sceneName)); }

        /// <summary>Loads the scene asked for, if any (called by the frame).</summary>
        internal static void LoadPending()
        {
            if (s_Pending < 0) return;
            if (s_Frames > 0)
            {
                s_Frames--;
                if (s_Operation != null) s_Operation.m_Progress = 0.9f * (AsyncFrames - s_Frames) / AsyncFrames;
                return;
            }
            int index = s_Pending;
            s_Pending = -1;
            foreach (GameObject go in EngineLoop.AllObjects().Where(g => g.transform.parent == null && g.m_Scene != -1))
            {
                EngineLoop.DestroyNow(go);
            }
            s_Current = index;
            if (s_Operation != null) { s_Operation.m_Done = true; s_Operation = null; }
            Debug.Log("Scene " + index + " " + s_Scenes[index].name);
            using (EngineLoop.Deferring())
            {
                s_Scenes[index].build();
            }
        }
    }
}
