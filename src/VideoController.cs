/*
 * At start, dev mode loads the next scene in build order straight away; otherwise the first video
 * in the chain starts playing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class VideoController : MonoBehaviour
{
    public VideoPlayerUnit firstVideo;

    public bool isDevMode;
    // Start is called before the first frame update
    void Start()
    {
        if (isDevMode)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }
        else
        {
            firstVideo.PrepareThenPlay();
        }

    }

}
