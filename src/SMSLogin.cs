/*
 * Acts as the hub of the login flow: it publishes itself through the static sMSLogin so other
 * screens can read its base url, offers SMS-code login, and starts WeChat login through ShareSDK.
 * SMS login works like the other screens: a code request arms a 60-second countdown on the Getcode
 * button, then the phone and code are posted. A 200 reply stores the token in ControlCenter and in
 * Usertoken.dat before scene 6 loads. WeChat login either reuses an existing authorization or
 * calls Authorize. The result of Authorize arrives in OnAuthResultHandler, which forwards the
 * user's profile to the server, and OnUserInfoRequestFinished then picks the next scene from the
 * flag in the reply.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using BestHTTP;
using LitJson;
using System;
using cn.sharesdk.unity3d;

public class SMSLogin : MonoBehaviour
{

    /// 手机号
    public InputField Phone;
    /// 验证码
    public InputField Verify;

    /// 验证码按钮
    public Button Getcode;
    /// 是否发送验证码
    bool isvcode = false;

    /// 登录按钮
    public Button Login;
    /// 注册按钮
    public Button Register;
    /// 密码登录按钮
    public Button Password;

    public Button ReturnButton;

    /// 信息
    public Text UserInfo;

    public ShareSDK shareSDK;
    public Button WechatLoginButton;


    /// 从授权页面回调的授权用户数据（通过授权的用户平台）
    [HideInInspector]
    public PlatformType userPlatform;

    /// <summary>
    /// Assigned in Start and read by PasswordLogin, PhoneBinding and Register for their request
    /// addresses, so this component's Start must run before those screens send anything.
    /// </summary>
    public static SMSLogin sMSLogin;

    /// <summary>
    /// The base address ends in a slash; every endpoint path is appended directly to it.
    /// </summary>
    public string url = "https://www.demo-site.example/";
    /// 读秒总时长
    float TotalTime = 60f;
    // Use this for initialization
    void Start()
    {
        sMSLogin = this;
        Getcode.onClick.AddListener(getvcode);
        Login.onClick.AddListener(OnVerifyLoin);
        Register.onClick.AddListener(OnRegister);
        Password.onClick.AddListener(OnPassword);
        ReturnButton.onClick.AddListener(OnReturn);
        WechatLoginButton.onClick.AddListener(OnWechatLogin);

        // The ShareSDK component must be on the same GameObject, because this replaces the
        // Inspector value. authHandler routes every authorization result to OnAuthResultHandler.
        shareSDK = gameObject.GetComponent<ShareSDK>();
        shareSDK.authHandler = OnAuthResultHandler;    //设置授权回调
    }

    /// 返回
    public void OnReturn()
    {
        SceneManager.LoadScene(1);
    }

    /// 注册
    public void OnRegister()
    {
        SceneManager.LoadScene(4);
    }

    /// 密码登录
    public void OnPassword()
    {
        SceneManager.LoadScene(5);
    }

    // Update is called once per frame
    void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {   //判断平台是不是Android平台  
            //按返回键返回上一个场景  
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                SceneManager.LoadScene(1);
            }
        }

        ///如果已发送
        if (isvcode == true)
        {
            ///总时长大于0，就让他一直跳
            if (TotalTime > 0)
            {
                ///赋值到总时长中
                TotalTime -= Time.deltaTime;
                // Truncation shows whole seconds, so 0.4 seconds left still reads "0s" until
                // TotalTime reaches zero or below and the label resets.
                int seconds = (int)TotalTime;
                Getcode.transform.GetChild(0).GetComponent<Text>().text = seconds.ToString() + "s";
            }
            else
            {
                ///还原
                Getcode.transform.GetChild(0).GetComponent<Text>().text = "获取验证码";
                TotalTime = 60;
                isvcode = false;
            }
        }
    }



    public void getvcode()
    {
        getvcode(Phone.text);
    }

    // 获取验证码
    public void getvcode(string phone)
    {
        // Requests are refused while a countdown runs; the flag is only set by a 200 reply, not
        // when the request is sent.
        if (isvcode)
        {
            return;
        }
        HTTPRequest request = new HTTPRequest(new Uri(url + "api/index/sendPhone"),
            HTTPMethods.Post, OnVcodeRequestFinished);
        request.AddField("phone", phone);
        request.Send();
    }

    private void OnVcodeRequestFinished(HTTPRequest request, HTTPResponse response)
    {
        if (response == null)
        {
            Utility.MakeToast("网络连接失败!");
            return;
        }
        Debug.Log(response.DataAsText);
        JsonData playerInfo = JsonMapper.ToObject(response.DataAsText);
        if ((int)playerInfo["code"] == 200)
        {
            ///返回码正确后，设为真读秒功能开启 Log打印出信息
            TotalTime = 60;
            isvcode = true;
        }
        else
        {
            Debug.Log(playerInfo["message"].ToString());
            Utility.MakeToast(playerInfo["message"].ToString());
        }
    }

    //验证码登录
    public void OnVerifyLoin()
    {
       
        OnCodeLogin(Phone.text,Verify.text);
    }

    public void OnCodeLogin(string phone, string verify)
    {
        HTTPRequest request = new HTTPRequest(new Uri(url + "api/user/login"),
            HTTPMethods.Post, OnLoginRequestFinished);
        request.AddField("phone", phone);
        // Uses the same login endpoint as PasswordLogin, but sends a verify field instead of
        // password.
        request.AddField("verify", verify);
        request.Send();
    }

    private void OnLoginRequestFinished(HTTPRequest request, HTTPResponse response)
    {
        if (response == null)
        {
            Utility.MakeToast("网络连接失败!");
            return;
        }
        Debug.Log(response.DataAsText);
        JsonData playerInfo = JsonMapper.ToObject(response.DataAsText);


            if ((int)playerInfo["code"] == 200)
            {
                Debug.Log(playerInfo["code"].ToString());
                ControlCenter.controlCenter.Usertoken = playerInfo["token"].ToString();
                Utility.MakeToast(ControlCenter.controlCenter.Usertoken);
                Utility.WriteFile(Application.persistentDataPath, "Usertoken.dat", ControlCenter.controlCenter.Usertoken);
                SceneManager.LoadScene(6);
            }
            else
            {
                Debug.Log(playerInfo["message"].ToString());
                Utility.MakeToast(playerInfo["message"].ToString());
            }
        
    }
	//微信登录
	public void OnWechatLogin() {
		// An existing authorization skips both the Authorize call and the server request: the
		// stored auth info is rewritten to AuthInfo.dat and scene 6 loads directly.
		if (this.shareSDK.IsAuthorized (PlatformType.WeChat)) {
			Utility.WriteFile(Application.persistentDataPath, "AuthInfo.dat", shareSDK.GetAuthInfo(PlatformType.WeChat).toJson());
			Utility.MakeToast ("微信用户:" + shareSDK.GetAuthInfo (PlatformType.WeChat) ["userName"] + "\n登录成功!");
			this.userPlatform = PlatformType.WeChat;
			//登入成功，加载登录后的场景
			SceneManager.LoadScene (6);
		} else {
			// Authorize returns before the user finishes; the outcome is delivered later to
			// OnAuthResultHandler through authHandler.
			this.shareSDK.Authorize (PlatformType.WeChat);
		}
	}

	//授权回调函数，请在ShareSDK脚本预制件的回调—>授权回调中找到func_AuthResultHandler，具体以实际版本为准
	void OnAuthResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable data)
	{

		// Before the profile is posted, the raw callback data goes to AuthData.dat and the WeChat
		// auth info goes to AuthInfo.dat. Every field is read from the WeChat auth info whatever
		// the type argument is, and a missing key makes ToString throw before Send.
		if (state == ResponseState.Success) {
			Utility.WriteFile(Application.persistentDataPath, "AuthData.dat", data.toJson());
			Utility.WriteFile(Application.persistentDataPath, "AuthInfo.dat", shareSDK.GetAuthInfo(PlatformType.WeChat).toJson());
			Utility.MakeToast ("微信用户:" + shareSDK.GetAuthInfo (PlatformType.WeChat) ["userName"] + "\n授权成功!");
			this.userPlatform = PlatformType.WeChat;
				HTTPRequest request = new HTTPRequest(new Uri(url + "api/user/wx_login"),
					HTTPMethods.Post, OnUserInfoRequestFinished);
				request.AddField ("userGender",shareSDK.GetAuthInfo (PlatformType.WeChat) ["userGender"].ToString ());
				request.AddField ("userName", shareSDK.GetAuthInfo (PlatformType.WeChat) ["userName"].ToString ());
				request.AddField ("openID", shareSDK.GetAuthInfo (PlatformType.WeChat) ["openID"].ToString ());
				request.AddField ("userIcon", shareSDK.GetAuthInfo (PlatformType.WeChat) ["userIcon"].ToString ());
				request.AddField ("token", shareSDK.GetAuthInfo (PlatformType.WeChat) ["token"].ToString ());
				request.Send ();
			}
			
		
		
		else if(state == ResponseState.Fail)
		{
			// Fail and Cancel both clear the authorization for the platform that reported, so the
			// next OnWechatLogin goes through Authorize again.
			this.shareSDK.CancelAuthorize(type);
			Utility.MakeToast ("登录失败!");
		}

		else if(state == ResponseState.Cancel)
		{
			this.shareSDK.CancelAuthorize(type);
			Utility.MakeToast ("登录被取消!");
		}
			


	}

	/// <summary>
	/// 获取用户基本信息完成
	/// </summary>
	private void OnUserInfoRequestFinished(HTTPRequest request, HTTPResponse response) {
		if (response == null) {
			Utility.MakeToast ("网络连接失败!");
			return;
		}
		Debug.Log (response.DataAsText);
		// The raw reply text is shown in UserInfo before parsing, even though a scene load
		// follows.
		UserInfo.text = response.DataAsText;
		JsonData playerInfo = JsonMapper.ToObject (response.DataAsText);
		//判断期中头像状态
		if ((int)playerInfo ["flag"] == 1) {
			SceneManager.LoadScene (9);
		} else {
			SceneManager.LoadScene (6);
		}
	}

}
