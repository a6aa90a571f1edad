/*
 * Drives the login screen by two routes: SMS verification through SMSSDK and WeChat authorization
 * through ShareSDK. Start stores the instance, wires the buttons, initialises SMSSDK with this
 * object as its handler and sets OnAuthResultHandler as ShareSDK's auth callback, so Start must
 * run before any button is pressed. The SMS route requests a code for the typed number, commits
 * the typed code, and on CommitCode completion records the phone and loads scene 6. The WeChat
 * route logs in at once if already authorized; otherwise it authorizes and finishes in the
 * callback, which writes the auth data to persistent storage and loads scene 3.
 */
using System.Collections;
using UnityEngine;
using cn.sharesdk.unity3d;
using cn.SMSSDK.Unity;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
/// <summary>
/// ShareSDK管理器
/// 用于执行用户操作及获取用户信息(授权，登录，删除授权，获取授权后用户信息等)
/// </summary>
public class ShareSDKManager : MonoBehaviour,SMSSDKHandler
{

    /// <summary>
    /// 纯C#模式下仍需要继承Monobehaviour是为了可以在Unity上挂接组件或挂接脚本给组件使用
    /// 这两种方式都是将脚本以组件形式挂接在对象上的
    /// </summary>

    //用于在Unity的事件系统中调用自己
    public static ShareSDKManager Instance;
    //用户所用平台
    [HideInInspector]
    public PlatformType userPlatform;
    //用户ID
    [HideInInspector]
    public string userID = string.Empty;
    /// <summary>
    /// The number is captured when a code is requested; Verification commits against it, so editing
    /// the input afterwards doesn't change which number is verified.
    /// </summary>
    private string phomeNum=string.Empty;
    /// <summary>
    /// Country code passed with every SMS call.
    /// </summary>
    private string zone = "86";
    /// <summary>
    /// 两个字符串分别对应SMSSDK平台上注册的AppKey,AppSecret
    /// </summary>
    private string appKey = "YOUR_SMSSDK_APP_KEY";
    private string appSerect = "YOUR_SMSSDK_APP_SECRET";

    //获取授权，登录等事件的委托回调，最后统一对应组件上的ShareSDK组件
    public ShareSDK shareSDK;

    public SMSSDK smssdk;
    public Button SMSLoginButton;
    public Button VerificationButton;
    public Button WechatLoginButton;
    public Button RegisterButton;
    public Button PasswordButton;

    public InputField PhomeNumberInput;
    public InputField VerificationInput;


    void Start()
    {

        
        Instance = this;
        RegisterButton.onClick.AddListener(OnRegister);
        PasswordButton.onClick.AddListener(OnPassword);
        SMSLoginButton.onClick.AddListener(OnSMSLoginButtonClick);
        VerificationButton.onClick.AddListener(Verification);
        WechatLoginButton.onClick.AddListener(OnWechatLoginButtonClick);
        // Both SDK components are looked up on this same GameObject, so they must be attached to
        // it.
        shareSDK = this.gameObject.GetComponent<ShareSDK>();

        smssdk = this.gameObject.GetComponent<SMSSDK>();
        smssdk.init(appKey, appSerect, true);
        smssdk.setHandler(this);

        shareSDK.authHandler = OnAuthResultHandler;
    }

    public void OnSMSLoginButtonClick()
    {
        phomeNum = PhomeNumberInput.text;
        Debug.Log(phomeNum);
        smssdk.getCode(cn.SMSSDK.Unity.CodeType.TextCode, phomeNum, zone, null);
    }

    public void Verification()
    {
        smssdk.commitCode(phomeNum, zone, VerificationInput.text);
    }
    
    /// <summary>
    /// SMSSDK handler callback; only CommitCode completion is acted on, so a successful code
    /// request does nothing here.
    /// </summary>
    public void onComplete(int action,object resp)
    {

        cn.SMSSDK.Unity.ActionType actionType = (cn.SMSSDK.Unity.ActionType)action;
        if (actionType == cn.SMSSDK.Unity.ActionType.CommitCode)
        {
            userPlatform = PlatformType.SMS;
            // resp is read as JSON text, and its phone field becomes userID.
            userID = MiniJsonExtensions.hashtableFromJson(resp.ToString())["phone"].ToString();
            Utility.MakeToast("手机用户：" + userID + "\n登录成功！");
            SceneManager.LoadScene(6);
        }

    }

    /// <summary>
    /// Any failed SMSSDK action, whether a code request or a commit, shows the same toast.
    /// </summary>
    public void onError(int action,object resp)
    {
        Utility.MakeToast("短信验证失败");
    }


    #region 微信登录相关代码
    /// <summary>
    /// 微信登录事件按钮的响应
    /// </summary>
    public void OnWechatLoginButtonClick()
    {

        // An already authorized user skips authorization: the auth info is saved again and scene 3
        // loads directly.
        if (shareSDK.IsAuthorized(PlatformType.WeChat))
        {
            //若平台授权过了，保存数据
            Utility.WriteFile(Application.persistentDataPath, "AuthInfo.dat", MiniJsonExtensions.toJson(shareSDK.GetAuthInfo(PlatformType.WeChat)));
            Utility.MakeToast("微信用户:" + shareSDK.GetAuthInfo(PlatformType.WeChat)["userName"] + "\n登录成功!");
            //赋值平台类型
            userPlatform = PlatformType.WeChat;
            //跳转界面,界面转换用Application或SceneManager
            //Application是过时类，SceneManager才是Unity更新使用类
            SceneManager.LoadScene(3);
        }
        else
        {
            //若平台未授权，就授权
            shareSDK.Authorize(PlatformType.WeChat);
        }
 
    }
    /// <summary>
    /// 授权、登录等相关操作的回调
    /// 用于储存授权后取得的用户信息
    /// </summary>
    /// <param name="reqID">唯一的请求ID</param>
    /// <param name="state">请求返回的状态</param>
    /// <param name="type">平台类型</param>
    /// <param name="data">授权后返回的用户资料</param>
    private void OnAuthResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable data)
    {
        // Success writes two files: AuthData.dat holds the full data returned, and AuthInfo.dat
        // holds the SDK's WeChat auth info.
        if (state == ResponseState.Success)
        {
           //保存授权后用户所有信息
            Utility.WriteFile(Application.persistentDataPath, "AuthData.dat", MiniJsonExtensions.toJson(data));
            //保存授权后用户信息简化后文件，需要字段在此获取
            Utility.WriteFile(Application.persistentDataPath, "AuthInfo.dat", MiniJsonExtensions.toJson(shareSDK.GetAuthInfo(PlatformType.WeChat)));

            Utility.MakeToast("微信用户:" + shareSDK.GetAuthInfo(PlatformType.WeChat)["userName"] + "\n登录成功!");
            
            userPlatform = PlatformType.WeChat;
            SceneManager.LoadScene(3);
        }
        else if (state == ResponseState.Fail)
        {
            //授权失败后的代码
            shareSDK.CancelAuthorize(type);
            // Fail and Cancel both clear the platform's authorization, so the next click starts
            // authorization again.
            Utility.MakeToast("登录失败!");
        }
        else if (state == ResponseState.Cancel)
        {
            //授权被取消
            shareSDK.CancelAuthorize(type);
            Utility.MakeToast("登录被取消!");
        }

    }

    #endregion


    public void OnRegister()
    {
        SceneManager.LoadScene(5);
    }
    public void OnPassword()
    {
        // Loads the same scene index that a successful SMS login loads.
        SceneManager.LoadScene(6);
    }
}
