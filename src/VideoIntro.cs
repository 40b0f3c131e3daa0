/*
 * Plays an intro video once it has been prepared, and loads nextScene when playback reaches the
 * end of the clip.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public class VideoIntro : MonoBehaviour
{
    public VideoPlayer videoPlayer;
    public string nextScene = "Scenes/SampleScene";

    void Start()
    {
        videoPlayer.Prepare();
        videoPlayer.prepareCompleted += PlayVideo;
        // loopPointReached is raised when the clip reaches its end, and the handler then switches
        // scenes.
        videoPlayer.loopPointReached += OnVideoEnd;

    }

    void PlayVideo(VideoPlayer vp)
    {
        videoPlayer.Play();
    }

    void OnVideoEnd(VideoPlayer vp)
    {
        Debug.Log("Scene wird gewechselt");
        SceneManager.LoadScene(nextScene);
    }
}
