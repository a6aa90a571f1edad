/*
 * Publishes the most recently awakened instance in control, with its media player and display
 * fields.
 */
using RenderHeads.Media.AVProVideo;
using UnityEngine;

public class AVProvideoControl : MonoBehaviour {

    public static AVProvideoControl control;
    public MediaPlayer _mediaPlayer;
    public DisplayUGUI _mediaDisplay;

    void Awake () {
        control = this;
    }
}
