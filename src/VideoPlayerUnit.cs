/*
 * Plays a clip through a VideoPlayer with its audio routed to an AudioSource, then passes on to
 * the next unit in a linked chain. After the last unit, the next scene in build order is loaded.
 * PrepareThenPlay waits for preparation before playing; PrepareVideo only starts preparation and
 * returns at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public class VideoPlayerUnit : MonoBehaviour
{
    public VideoPlayer player;
    public VideoClip clip;
    public AudioSource audioSource;
    public GameObject skipOBJ;
    public VideoPlayerUnit nextVPU;

    public void PrepareThenPlay()
    {
        StartCoroutine(VideoEnumerator());
    }

    public void PrepareVideo()
    {
        StartCoroutine(PrepareEnumerator());
    }
    IEnumerator VideoEnumerator()
    {
        player.source = VideoSource.VideoClip;
        player.clip = clip;
        player.audioOutputMode = VideoAudioOutputMode.AudioSource;
        player.SetTargetAudioSource(0, audioSource);
        if (!player.isPrepared)
        {
            player.Prepare();
            // Waits one frame at a time until preparation finishes.
            while (!player.isPrepared)
            {
                yield return null;
            }
        }
        player.Play();
        audioSource.Play();
        // Starts watching for the end of playback only after Play has been called.
        StartCoroutine(CueNext());
    }
    IEnumerator PrepareEnumerator()
    {
        player.audioOutputMode = VideoAudioOutputMode.AudioSource;
        player.SetTargetAudioSource(0, audioSource);
        player.source = VideoSource.VideoClip;
        player.clip = clip;
        if (!player.isPrepared)
        {
            player.Prepare();
        }
        yield break;
    }
    IEnumerator CueNext()
    {
        // The skip object is shown only on the last unit of the chain, and only when one is
        // assigned.
        if(nextVPU == null && skipOBJ != null)
        {
            skipOBJ.SetActive(true);
        }
        // Polls every frame until the player stops playing, then hands on to the next unit or
        // moves to the next scene.
        while (player.isPlaying)
        {
            yield return null;
        }
        if(nextVPU != null)
        {
            nextVPU.PrepareThenPlay();
        }
        else
        {
            Skip();
        }
    }
    public void Skip()
    {
        // Loads the scene after the current one in build order; this is also where the chain ends.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
