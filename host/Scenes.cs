// The host's scenes: each builds the objects and wiring that its scene file would hold, only
// those the scripts look up or read.
using System;
using LorroVel.nStations.Controllers;
using LorroVel.nStations.GUI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Host
{
    public static partial class Game
    {
        static GameObject Node(string name, GameObject parent = null, bool active = true)
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            go.SetActive(active);
            return go;
        }

        static T Add<T>(GameObject go, Action<T> set = null) where T : Component
        {
            T c = go.AddComponent<T>();
            set?.Invoke(c);
            return c;
        }

        static Text Label(string name, GameObject parent, string text, bool active = true)
        {
            return Add<Text>(Node(name, parent, active), t => t.text = text);
        }

        /// <summary>A button whose click calls a method of a scene object, as the editor wires it.</summary>
        static Button ButtonTo(string name, GameObject parent, UnityEngine.Object target, string method, params object[] args)
        {
            Button b = Add<Button>(Node(name, parent));
            Add<Image>(b.gameObject);
            if (target != null) b.onClick.AddPersistentListener(target, method, args);
            return b;
        }

        static VideoPlayer Video(GameObject go, double seconds, bool playOnAwake)
        {
            return Add<VideoPlayer>(go, v => { v.clip = new VideoClip { name = go.name, length = seconds }; v.playOnAwake = playOnAwake; });
        }

        // 0: the splash video, then IntroScene; the first-run setup runs here.
        static void BuildSplashScene()
        {
            GameObject root = Node("Splash");
            Add<StarterManager>(root);
            VideoPlayer vp = Video(Node("SplashVideo", root), 2.0, true);
            Add<SplashScreenManager>(root, s => s.vp = vp);
        }

        // 1: the intro videos in a chain; the last shows the skip object.
        static void BuildIntroScene()
        {
            GameObject root = Node("Intro");
            GameObject canvas = Node("Canvas", root);
            Add<IntroCountdown>(root, c => c.m_CountDown = Label("CountDown", canvas, ""));
            GameObject fade = Node("FadeIn", canvas);
            Add<CanvasGroup>(fade);
            Add<FadeOutUtility>(fade, f => f.fadeSpeed = 1);
            GameObject skip = Node("Skip", canvas, false);
            Label("SkipText", skip, "Press any key to skip");
            VideoPlayerUnit second = Add<VideoPlayerUnit>(Node("Video2", root), u => u.skipOBJ = skip);
            VideoPlayerUnit first = Add<VideoPlayerUnit>(Node("Video1", root), u => u.nextVPU = second);
            foreach (VideoPlayerUnit u in new[] { first, second })
            {
                u.player = Video(u.gameObject, 3.0, false);
                u.clip = u.player.clip;
                u.audioSource = Add<AudioSource>(u.gameObject);
            }
            Add<LastVideoSkip>(skip, s => s.videoPlayerUnit = second);
            Add<VideoController>(root, c => { c.firstVideo = first; c.isDevMode = Setting("GAME_DEV_MODE", "0") == "1"; });
        }
    }
}
