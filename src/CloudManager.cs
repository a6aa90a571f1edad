/*
 * Exposes the most recently awakened instance through cloudManager, with its video canvas width
 * and height.
 */
using UnityEngine;

public class CloudManager : MonoBehaviour {

    public static CloudManager cloudManager;
    /// 视频画布的宽和高
    public float widht;
    public float height;

    void Awake () {
        cloudManager = this;
    }
}
