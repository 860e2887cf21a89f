/*
 * Plays the assigned video and, when it reaches its end, loads IntroScene asynchronously from a
 * coroutine that yields one frame at a time until the load reports done.
 */
using LorroVel.nStations.Localization;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

namespace LorroVel.nStations.Controllers
{
    public class SplashScreenManager : MonoBehaviour
    {
        public VideoPlayer vp;

        private void Awake()
        {
            // vp must be assigned before Awake runs; the handler fires once playback reaches the
            // video's end.
            vp.loopPointReached += Vp_loopPointReached;
        }

        private void Vp_loopPointReached(VideoPlayer source)
        {
            StartCoroutine(LoadAsyncLevel());
        }

        IEnumerator LoadAsyncLevel()
        {
            AsyncOperation operation = SceneManager.LoadSceneAsync("IntroScene");
            yield return null;
            while (!operation.isDone)
            {
                yield return null;
            }
            yield return null;
        }
    }
}
