// Stand-in for the AVPro Video player (RenderHeads.Media.AVProVideo): it decodes no video. The player keeps and
// prints its state, and the host raises its events, such as the first frame being ready.
using UnityEngine;
using UnityEngine.Events;

namespace RenderHeads.Media.AVProVideo
{
    public enum ErrorCode { None }

    public class MediaPlayerEvent : UnityEvent<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>
    {
        public enum EventType { FirstFrameReady }
    }

    /// The player's controls, IMediaControl in AVPro.
    public class MediaControl
    {
        string state = "stopped";

        public void Play() => Set("playing");
        public void Pause() => Set("paused");
        public void CloseVideo() => Set("closed");

        void Set(string value)
        {
            if (state != value) Debug.Log("[Video] " + value);
            state = value;
        }

        public override string ToString() => state;
    }

    public class MediaPlayer : MonoBehaviour
    {
        public readonly MediaPlayerEvent Events = new MediaPlayerEvent();
        public readonly MediaControl Control = new MediaControl();
    }

    public class DisplayUGUI : Behaviour
    {
        public Color color;
    }
}
