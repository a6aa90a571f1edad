/*
 * Runs a profile screen. At start it fills the avatar Image with a picture from the server, and it
 * lets Android users pick a new one with the camera or from the album. Its buttons change scene,
 * show the app version, open web pages in full-screen UniWebView overlays, or log out. Camera and
 * album calls go to Java methods on the current Unity activity, with persistentDataPath as the
 * folder. A picked file is then loaded by name through Message and LoadImage into the same Image.
 * The iOS entry points are native functions bound through the __Internal library.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System;
using UnityEngine.SceneManagement;
using System.Runtime.InteropServices;
using LitJson;
using System.IO;
public class photoMgr : MonoBehaviour
{

    // 打开相机 在android中调用  
    [SerializeField]
    private Button _openCamera;

    // 打开相册 在android 中调用  
    [SerializeField]
    private Button _openAlbum;

    // 显示选择的图片  
    [SerializeField]
    private Image _image;
    /// <summary>
    /// __Internal resolves these against code linked into the iOS player itself, so on other
    /// platforms the call has no entry point to reach.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "IOS_OpenCamera")]
    private static extern void IOS_OpenCamera();
    [DllImport("__Internal", EntryPoint = "IOS_OpenAlbum")]
    private static extern void IOS_OpenAlbum();
    [DllImport("__Internal", EntryPoint = "IOS_GetAlbum")]
    private static extern void IOS_GetAlbum();
    public Button Returnbutton;

    public Button FilesUpLoad;

    public InputField UserName;

    public Button Versions;
    public Button Cookeis;
    public Button Aboutus;
    public Button ChangePassword;
    public Button LogOut;

    public string URL = "http://www.demo-site.example/Static/images/header.jpg";

    /// <summary>
    /// The Android buttons are hooked in Awake, before the rest of the wiring in Start.
    /// </summary>
    void Awake()
    {
        _openCamera.onClick.AddListener(Android_OpenCamera);
        _openAlbum.onClick.AddListener(Android_OpenAlbum);
    }

    private void Android_OpenCamera() {
        // 声明一个安卓类，在unity中定义的类都是UnityEngine.包名.类名  
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            // 通过上面声明的安卓类获取当前活动窗口，unity中当前窗口写死的名字是currentActivity  
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Calls the Java method openCamera on the activity, passing persistentDataPath
                // with a trailing slash; the using blocks release both Java references afterwards.
                jo.Call("openCamera", Application.persistentDataPath + "/");
            }
        }
    }

    // 打开相册  
    private void Android_OpenAlbum()
    {
        // 声明一个安卓类，在unity中定义的类都是UnityEngine.包名.类名  
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            // 通过上面声明的安卓类获取当前活动窗口，unity中当前窗口写死的名字是currentActivity  
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("openAlbum", Application.persistentDataPath + "/");
            }
        }
    }
    // Use this for initialization
    void Start()
    {
        Returnbutton.onClick.AddListener(OnReturnbutton);

        FilesUpLoad.onClick.AddListener(OnFilesUpLoad);
        Versions.onClick.AddListener(OnVersions);
        Cookeis.onClick.AddListener(OnCookeis);
        Aboutus.onClick.AddListener(OnAboutus);
        ChangePassword.onClick.AddListener(OnChangePassword);
        LogOut.onClick.AddListener(OnLogOut);

        // The coroutine runs across frames, so the name below is set before the picture arrives.
        StartCoroutine(Loadimage(URL));

        UserName.text = "demo123";


    }
    //服务器获取头像
    IEnumerator Loadimage(string url)
    {
        WWW www = new WWW(url);
        yield return www;

        // On any download error, the Image keeps whatever sprite it had. Vector2.zero puts the
        // sprite's pivot at its bottom-left corner.
        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            // 显示图片
            this._image.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.zero);
        }
    }
    // Update is called once per frame
    void Update()
    {
        //安卓返回快捷键（ESC）  
        if (Application.platform == RuntimePlatform.Android)
        {   //判断平台是不是Android平台  
            //按返回键返回上一个场景  
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                SceneManager.LoadScene(1);
            }
        }
    }
    public void OnFilesUpLoad()
    {
        SceneManager.LoadScene(7);
    }
    public void OnReturnbutton()
    {
        SceneManager.LoadScene(1);
    }

    public void OnVersions()
    {
        Debug.Log(Application.version);
        Utility.MakeToast("当前版本为：" + Application.version);
    }

    public void OnCookeis()
    {
        // Each tap adds a new GameObject with its own web view sized to the full screen.
        var uniWebView = new GameObject("uniWebView").AddComponent<UniWebView>();
        uniWebView.Frame = new Rect(Vector2.zero, new Vector2(Screen.width, Screen.height));
        uniWebView.Load("http://h5.partner-site.example/he/ARfuzhu/6.html");
        uniWebView.Show();
    }

    public void OnAboutus()
    {
        var uniWebView = new GameObject("uniWebView").AddComponent<UniWebView>();
        uniWebView.Frame = new Rect(Vector2.zero, new Vector2(Screen.width, Screen.height));
        uniWebView.Load("http://www.demo-site.example/home");
        uniWebView.Show();
    }

    public void OnLogOut()
    {
        // When no file exists at ControlCenter's filepath, nothing happens, and the scene does not
        // change.
        if (File.Exists(ControlCenter.controlCenter.filepath))
        {
            File.Delete(ControlCenter.controlCenter.filepath);
            SceneManager.LoadScene(1);
        }
    }




    public void OnChangePassword()
    {
        SceneManager.LoadScene(8);
    }

    private void Message (string Base64String) {
		// The string is used as a file name under persistentDataPath, not decoded as Base64.
		StartCoroutine (LoadImage (Base64String));
	}

	///读取图片
	IEnumerator LoadImage (string name) {
		WWW www = new WWW ("file://" + Application.persistentDataPath + "/" + name);
		yield return www;
		if (www.error == null && www.isDone) {
            _image.sprite = Sprite.Create (www.texture, new Rect (0, 0, www.texture.width, www.texture.height), Vector2.zero);
		} else {
			Debug.LogError ("LoadImage>>>www.error:" + www.error);
		}
	}

	/// <summary>
	/// base64编码的文本 转为图片
	/// </summary>
	/// <param name="base64">Base64.</param>
	public static Texture2D Base64StringToTexture2D(string base64)
	{
		// The 4 by 4 texture is a placeholder that LoadImage resizes to the decoded image. Bad
		// Base64 makes FromBase64String throw; the exception is logged and the 4 by 4 texture is
		// still returned.
		Texture2D tex2d = new Texture2D(4, 4, TextureFormat.ARGB32, false);
		try
		{
			byte[] bytes = Convert.FromBase64String(base64);
			tex2d.LoadImage(bytes);
		}
		catch (System.Exception ex)
		{
			Debug.LogError(ex.Message);
		}
		return tex2d;
	}

}
