/*
 * Skips the video on any key or mouse press while the referenced player is playing.
 */
using UnityEngine;

public class LastVideoSkip : MonoBehaviour
{
    public VideoPlayerUnit videoPlayerUnit;

    private void Update()
    {
        if (videoPlayerUnit.player.isPlaying == true && Input.anyKeyDown == true)
        {
            videoPlayerUnit.Skip();
        }
    }
}
