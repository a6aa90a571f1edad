/*
 * Attaches a video canvas to a tracked target and keeps the video on screen after the target is
 * lost. Finding the target enables the canvas's renderers and colliders, sets mIsVisible and
 * mIsTouKa and registers the video handler; while visible, Update moves the canvas onto this
 * transform and sizes it from CloudManager. Once the target is lost with mIsTouKa still set,
 * Update switches the canvas to a screen overlay and shows the close button. Closing clears
 * mIsTouKa, returns to world space, closes the video and restarts cloud recognition.
 */
using RenderHeads.Media.AVProVideo;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;

public class TrackPoint : MonoBehaviour
{
    /// <summary>
    /// Canvas (upper case) is a separate GameObject from canvas: it is hidden when the first frame
    /// is ready and shown again by Closing.
    /// </summary>
    public GameObject Canvas;
    public GameObject Close;
    public GameObject canvas;
    public bool mIsVisible;
    /// <summary>
    /// Stays true from the first sighting until Closing, so losing the target keeps the video up as
    /// an overlay.
    /// </summary>
    public bool mIsTouKa;
    private float time;
    // Use this for initialization
    void Start()
    {
        


        Renderer[] rendererComponents = canvas.GetComponentsInChildren<Renderer>(true);
        Collider[] colliderComponents = canvas.GetComponentsInChildren<Collider>(true);

        // Disable rendering:
        foreach (Renderer component in rendererComponents)
        {
            component.enabled = false;
        }

        // Disable colliders:
        foreach (Collider component in colliderComponents)
        {
            component.enabled = false;
        }

        mIsVisible = false;
    }
    void OnBecameVisible()
    {
        Renderer[] rendererComponents = canvas.GetComponentsInChildren<Renderer>(true);
        Collider[] colliderComponents = canvas.GetComponentsInChildren<Collider>(true);

        // Enable rendering:
        foreach (Renderer component in rendererComponents)
        {
            component.enabled = true;
        }

        // Enable colliders:
        foreach (Collider component in colliderComponents)
        {
            component.enabled = true;
        }
        

        Debug.Log("发现物体");
        mIsVisible = true;
        mIsTouKa = true;
        AVProvideoControl.control._mediaPlayer.Events.RemoveListener(OnVideoEvent);
        AVProvideoControl.control._mediaPlayer.Events.AddListener(OnVideoEvent);
    }

    void OnBecameInvisible()
    {
        mIsVisible = false;
        // While mIsTouKa is set the renderers stay enabled and the video keeps showing; the hiding
        // below runs only after Closing has cleared it.
        if (mIsTouKa==true)
        {
            return;
        }
        Renderer[] rendererComponents = canvas.GetComponentsInChildren<Renderer>(true);
        Collider[] colliderComponents = canvas.GetComponentsInChildren<Collider>(true);
        // Disable rendering:
        foreach (Renderer component in rendererComponents)
        {
            component.enabled = false;
        }

        // Disable colliders:
        foreach (Collider component in colliderComponents)
        {
            component.enabled = false;
        }
        Debug.Log("丢失物体");
    }
    void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android the back key loads scene 1 straight away.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                SceneManager.LoadScene(1);

            }
    
        }

        if (mIsVisible && canvas != null)
        {
            canvas.transform.position = this.transform.position;
            canvas.transform.rotation = this.transform.rotation;
            canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(
                CloudManager.cloudManager.widht,
                CloudManager.cloudManager.height
            );
        }
        
        // Runs every frame: with the target lost and mIsTouKa set, the canvas becomes a screen
        // overlay with the close button. In every other case it is world space with the button
        // hidden, so the mode is reapplied each frame.
        if (mIsVisible==false && mIsTouKa==true)
        {
            canvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
            Close.SetActive(true);
        }
        else
        {
            canvas.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
            Close.SetActive(false);
        }
    }
    /// <summary>
    /// Waits half a second after the first frame before setting the video display's colour to
    /// white; Closing sets it back to clear.
    /// </summary>
    IEnumerator WaitSeconds()
    {
        yield return new WaitForSeconds(0.5f);
        AVProvideoControl.control._mediaDisplay.color = Color.white;
    }
    public void OnVideoEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode er)
    {
        switch (et)
        {
            case MediaPlayerEvent.EventType.FirstFrameReady:
                Debug.Log("第一帧渲染完成");


                Canvas.SetActive(false);


                // Pauses cloud recognition and starts playback once the first frame is ready,
                // after hiding the separate Canvas object.
                canvas.GetComponent<Canvas>().enabled = true;

           
                canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(
                    CloudManager.cloudManager.widht,
                    CloudManager.cloudManager.height
                );




                CloudRecoBehaviour mrb = FindObjectOfType(typeof(CloudRecoBehaviour)) as CloudRecoBehaviour;
                mrb.CloudRecoEnabled = false;

                AVProvideoControl.control._mediaDisplay.enabled = true;

                StartCoroutine(WaitSeconds());


                AVProvideoControl.control._mediaPlayer.Control.Play();
                break;

        }
    }
    public void Closing()
    {
        // Clearing mIsTouKa first means the next Update keeps world space, and the next loss of
        // the target hides the renderers.
        mIsTouKa = false;
        canvas.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
        Canvas.SetActive(true);
        Close.SetActive(false);
        canvas.GetComponent<Canvas>().enabled = false;
        CloudRecoBehaviour mrb = FindObjectOfType(typeof(CloudRecoBehaviour)) as CloudRecoBehaviour;
        mrb.CloudRecoEnabled = true;
        AVProvideoControl.control._mediaPlayer.Control.CloseVideo();
        AVProvideoControl.control._mediaDisplay.color = Color.clear;
        AVProvideoControl.control._mediaDisplay.enabled = false;
    }
    public void Returning()
    {
        SceneManager.LoadScene(1);
    }
}
