// The scenes, as the Unity editor would hold them: which objects, which scripts and plug-ins on them, and their
// inspector fields. Scene numbers are the scripts' own SceneManager.LoadScene(n) calls.
using System;
using System.Linq;
using System.Reflection;
using cn.SMSSDK.Unity;
using cn.sharesdk.unity3d;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;

public static class Scenes
{
    public const int QRCodeScene = 10, FullScreenArScene = 11, SMSSDKLoginScene = 12;

    /// The account server that SMSLogin.url, Loginmgr.url and photoMgr.URL point at.
    public static string server = "http://127.0.0.1:8080/";

    static readonly Type[] parts = { typeof(Button), typeof(InputField), typeof(Text), typeof(Image), typeof(RawImage), typeof(Canvas), typeof(MediaPlayer), typeof(DisplayUGUI) };

    public static void Register()
    {
        var scenes = SceneManager.scenes;
        scenes[0] = () => Spawn<ControlCenter>();
        scenes[1] = () => { Spawn<SupportCenter>(); Spawn<Manager>(); Spawn<Loginmgr>().url = server; };
        scenes[2] = () => { Spawn<Return>(); ArScene(); Spawn<TrackPoint>(); };
        scenes[3] = () => Spawn<SMSLogin>(typeof(ShareSDK)).url = server;
        scenes[4] = () => Spawn<Register>();
        scenes[5] = () => Spawn<PasswordLogin>();
        scenes[6] = () => Spawn<photoMgr>().URL = server + "Static/images/header.jpg";
        scenes[7] = () => { };
        scenes[8] = () => Spawn<ChangePassword>();
        scenes[9] = () => Spawn<PhoneBinding>();
        scenes[QRCodeScene] = () => Spawn<QRCode>();
        scenes[FullScreenArScene] = () =>
        {
            ArScene();
            MyTrackPoint target = Spawn<MyTrackPoint>();
            Spawn<VideoScreen>().canvas = target.canvas.GetComponent<Canvas>();
        };
        scenes[SMSSDKLoginScene] = () => Spawn<ShareSDKManager>(typeof(ShareSDK), typeof(SMSSDK));
    }

    static void ArScene()
    {
        new GameObject("CloudReco").AddComponent<CloudRecoBehaviour>();
        Spawn<AVProvideoControl>()._mediaDisplay.enabled = false;
        CloudManager cloud = Spawn<CloudManager>();
        cloud.widht = 800;
        cloud.height = 450;
    }

    /// An object named after the script, with the plug-ins beside it; each inspector field gets an object of its own.
    static T Spawn<T>(params Type[] plugins) where T : MonoBehaviour
    {
        var gameObject = new GameObject(typeof(T).Name);
        foreach (Type plugin in plugins) gameObject.AddComponent(plugin);
        T script = gameObject.AddComponent<T>();
        foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                if (Part(field.FieldType, field.Name) is object part) field.SetValue(script, part);
        return script;
    }

    static object Part(Type type, string name)
    {
        if (type == typeof(GameObject)) return name == "canvas" ? VideoCanvas() : new GameObject(name);
        if (!parts.Contains(type)) return null;
        Component part = new GameObject(name).AddComponent(type);
        if (type == typeof(Button)) new GameObject("Text").AddComponent<Text>().transform.parent = part.transform;
        return part;
    }

    /// The AR video's canvas, hidden until a video plays, over a renderer and a collider.
    static GameObject VideoCanvas()
    {
        var canvas = new GameObject("canvas");
        canvas.AddComponent<Canvas>().enabled = false;
        var video = new GameObject("Video");
        video.AddComponent<Renderer>();
        video.AddComponent<Collider>();
        video.transform.parent = canvas.transform;
        return canvas;
    }
}
