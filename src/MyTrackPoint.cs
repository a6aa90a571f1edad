/*
 * Ties a world-space video canvas to a tracked target. The canvas starts hidden. When this
 * object's renderer becomes visible, the canvas's renderers and colliders are enabled and the
 * video event handler is registered. Each frame while visible, Update moves the canvas onto this
 * transform, sizes it from CloudManager, turns cloud recognition off and plays the video. Losing
 * visibility hides the canvas, turns recognition back on and pauses playback. ChangeScreen
 * switches the canvas to a screen overlay, and Closeing returns it to world space and closes the
 * video.
 */
using RenderHeads.Media.AVProVideo;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Vuforia;

public class MyTrackPoint : MonoBehaviour
{
    public GameObject Close;
    public GameObject canvas;
    public GameObject Return;
    public GameObject FullScreen;
    /// <summary>
    /// Set by the visibility callbacks; Update follows the target only while it is true.
    /// </summary>
    public bool mIsVisible;
    public bool mIsTouKa;
    // Use this for initialization
    void Start()
    {
        // Starts in world space so the canvas can sit on the target; ChangeScreen and Closeing
        // switch the mode later.
        canvas.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;

        Close.SetActive(false);


        FullScreen.SetActive(false);



        // The true argument includes inactive children, so components under disabled objects are
        // hidden too.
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
    /// <summary>
    /// Unity calls this when any camera starts rendering this object's renderer; in the editor the
    /// scene view camera counts as well.
    /// </summary>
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
        // Removing before adding keeps the handler registered once even when the target is found
        // many times; otherwise each sighting would add another call per event.
        AVProvideoControl.control._mediaPlayer.Events.RemoveListener(OnVideoEvent);
        AVProvideoControl.control._mediaPlayer.Events.AddListener(OnVideoEvent);
    }

    void OnBecameInvisible()
    {
        mIsVisible = false;
     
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



        // Beyond the child renderers, the Canvas component itself is switched off here; Update
        // switches it back on once the target is visible again.
        canvas.GetComponent<Canvas>().enabled = false;
        // Needs an active CloudRecoBehaviour in the scene; recognition resumes so a new target can
        // be looked up.
        CloudRecoBehaviour mrb = FindObjectOfType(typeof(CloudRecoBehaviour)) as CloudRecoBehaviour;
        mrb.CloudRecoEnabled = true;
        AVProvideoControl.control._mediaPlayer.Control.Pause();
    }
    void Update()
    {

        // Runs every frame the target is visible, so the search, the resize and the Play call
        // repeat each frame rather than once.
        if (mIsVisible && canvas != null)
        {
            CloudRecoBehaviour mrb = FindObjectOfType(typeof(CloudRecoBehaviour)) as CloudRecoBehaviour;
            mrb.CloudRecoEnabled = false;
            canvas.GetComponent<Canvas>().enabled = true;
            canvas.transform.position = this.transform.position;
            canvas.transform.rotation = this.transform.rotation;
            canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(
                CloudManager.cloudManager.widht,
                CloudManager.cloudManager.height
            );
            AVProvideoControl.control._mediaPlayer.Control.Play();
        }


    }
    /// <summary>
    /// Waits half a second after the first frame before setting the video display's colour to
    /// white; Closeing sets it back to clear.
    /// </summary>
    IEnumerator WaitSeconds()
    {
        yield return new WaitForSeconds(0.5f);
        AVProvideoControl.control._mediaDisplay.color = Color.white;
    }
    public void OnVideoEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode er)
    {
        // Only FirstFrameReady is handled; other player events fall through the switch.
        switch (et)
        {
            case MediaPlayerEvent.EventType.FirstFrameReady:
                Debug.Log("第一帧渲染完成");


                FullScreen.SetActive(true);



                canvas.GetComponent<Canvas>().enabled = true;


                canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(
                    CloudManager.cloudManager.widht,
                    CloudManager.cloudManager.height
                );




                CloudRecoBehaviour mrb = FindObjectOfType(typeof(CloudRecoBehaviour)) as CloudRecoBehaviour;
                mrb.CloudRecoEnabled = false;

                AVProvideoControl.control._mediaDisplay.enabled = true;

                // The coroutine runs on this component, so it stops if this object is disabled or
                // destroyed within the half second.
                StartCoroutine(WaitSeconds());


                AVProvideoControl.control._mediaPlayer.Control.Play();
                break;

        }
    }
    /// <summary>
    /// Undoes ChangeScreen and playback: it sets portrait orientation and a world-space canvas,
    /// shows the return button, hides the full-screen and close buttons, closes the video and
    /// clears and disables its display, and turns cloud recognition back on so a new target can be
    /// found.
    /// </summary>
    public void Closeing()
    {
        Screen.orientation = ScreenOrientation.Portrait;
        canvas.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
        Return.SetActive(true);
        FullScreen.SetActive(false);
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
        // Loads scene build index 1 through the older Application API.
        Application.LoadLevel(1);
    }
    public void ChangeScreen()
    {
        Return.SetActive(true);

        canvas.GetComponent<Canvas>().enabled = true;


        AVProvideoControl.control._mediaPlayer.Control.Play();


        Close.SetActive(true);
        // Example: widht 1920 and height 1080 turns the device to landscape; a taller video leaves
        // the orientation as it is. In both cases the canvas becomes a screen-space overlay.
        if (CloudManager.cloudManager.widht > CloudManager.cloudManager.height)
        {
            Screen.orientation = ScreenOrientation.Landscape;
            canvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;


        }
        else
        {
            canvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
        }
    }
}
