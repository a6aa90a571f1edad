/*
 * Sends a phone number and password to the server's login endpoint and, when the reply's code is
 * 200, keeps the returned token in ControlCenter and in Usertoken.dat under persistentDataPath,
 * then loads scene 6. The request is asynchronous: OnLoginButton starts it, and
 * OnLoginRequestFinished handles the reply later, showing a toast when there is no response or
 * when the code is anything else. The base address comes from the static SMSLogin.sMSLogin, so
 * SMSLogin.Start must have set it before a login is sent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using BestHTTP;
using LitJson;
using System.Text;
using System.Security.Cryptography;

public class PasswordLogin : MonoBehaviour {

	/// 手机号
	public InputField Phone;
	/// 密码
	public InputField Password;
	/// 登录按钮
	public Button LoginButton;
	/// 返回按钮
	public Button ReturnButton;

	public static PasswordLogin passwordLogin;
	// Use this for initialization
	void Start () {
		passwordLogin = this;
		LoginButton.onClick.AddListener (OnLoginButton);
		ReturnButton.onClick.AddListener (OnReturn);

	}

	// Update is called once per frame
	void Update () {
		if (Application.platform == RuntimePlatform.Android) {   //判断平台是不是Android平台  
			//按返回键返回上一个场景  
			if (Input.GetKeyDown (KeyCode.Escape)) {
				SceneManager.LoadScene (3);
			}
		}
	}


	public void OnLoginButton() {
		OnPasswordLogin (Phone.text, Password.text);
	}
		

	//AES加密 
	public static string AesEncrypt (string str, string key) { 
		if (string.IsNullOrEmpty (str)) 
			return null; 
		byte[] toEncryptArray = Encoding.UTF8.GetBytes (str); 

		RijndaelManaged rDel = new RijndaelManaged (); 
		rDel.Key = Encoding.UTF8.GetBytes (key); 
		rDel.Mode = CipherMode.ECB; 
		rDel.Padding = PaddingMode.PKCS7; 

		ICryptoTransform cTransform = rDel.CreateEncryptor (); 
		byte[] resultArray = cTransform.TransformFinalBlock (toEncryptArray, 0, toEncryptArray.Length); 

		return Convert.ToBase64String (resultArray, 0, resultArray.Length); 
	}

	public void OnPasswordLogin(string phone,string password) {
		HTTPRequest request = new HTTPRequest (new Uri (SMSLogin.sMSLogin.url+"api/user/login"),
            HTTPMethods.Post, OnLoginRequestFinished);
		request.AddField ("phone", phone);
		request.AddField ("password", password);
		request.Send ();
	}

	//获取表单
	private void OnLoginRequestFinished(HTTPRequest request, HTTPResponse response) {
		if (response == null) {
			Utility.MakeToast ("网络连接失败!");
			return;
		}
		Debug.Log(response.DataAsText);
		JsonData playerInfo = JsonMapper.ToObject(response.DataAsText);
		// The cast needs code to be a JSON integer; a string value there would throw instead of
		// reaching the else branch.
		if ((int)playerInfo ["code"] == 200) {
			Debug.Log (playerInfo ["code"].ToString ());
			ControlCenter.controlCenter.Usertoken = playerInfo ["token"].ToString ();
			Utility.WriteFile(Application.persistentDataPath, "Usertoken.dat", ControlCenter.controlCenter.Usertoken);
			SceneManager.LoadScene (6);
		}else{
			Debug.Log(playerInfo["message"].ToString());
			Utility.MakeToast (playerInfo["message"].ToString());
		}
	}

	/// 返回
	public void OnReturn() {
		SceneManager.LoadScene (3);
	}
}
