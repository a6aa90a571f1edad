/*
 * Switches a video canvas between world space and screen overlay and closes the video. Start makes
 * the canvas world space and stores this as videoScreen for static access. ChangeScreen picks
 * overlay when IsZoom is true and world space otherwise. Close hides the video canvas, shows
 * m_canvas and the return button, restarts cloud recognition and clears the video display;
 * Returning loads scene 1 in portrait.
 */
using UnityEngine;
using Vuforia;

public class VideoScreen : MonoBehaviour {

    public static VideoScreen videoScreen;
    public Canvas canvas;
    public Canvas m_canvas;
    public GameObject Return;
    /// <summary>
    /// Read only by ChangeScreen to choose the render mode.
    /// </summary>
    public bool IsZoom;
	// Use this for initialization
	void Start () {

        canvas.renderMode = RenderMode.WorldSpace;
        videoScreen = this;
	}

    public void ChangeScreen()
    {
        if (IsZoom == true)
        {
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        }
        else
        {
            canvas.renderMode = RenderMode.WorldSpace;

        }
    }
    public void Close()
    {
        canvas.enabled = false;

        m_canvas.enabled = true;

        Return.SetActive(true);

        CloudRecoBehaviour mrb = FindObjectOfType(typeof(CloudRecoBehaviour)) as CloudRecoBehaviour;
        mrb.CloudRecoEnabled = true;
        AVProvideoControl.control._mediaPlayer.Control.CloseVideo();
        AVProvideoControl.control._mediaDisplay.color = Color.clear;
        AVProvideoControl.control._mediaDisplay.enabled = false;
    }
    public void Returning()
    {
        Application.LoadLevel(1);
        Screen.orientation = ScreenOrientation.Portrait;
    }
}
