/*
 * Registers an account. getvcode requests an SMS code, and a 200 reply starts a 60-second
 * countdown shown on the Getcode button. OnLoginButton then posts the phone, both password entries
 * and the code to the register endpoint. Both passwords are sent as typed, so any check that they
 * match is left to the server. A 200 reply to registration loads scene 3, the scene that OnReturn
 * and the Android back key also open; any other code is toasted. Every URL is built on
 * SMSLogin.sMSLogin.url, which SMSLogin.Start must have assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using BestHTTP;
using LitJson;
using System;

public class Register : MonoBehaviour {
	///手机
	public InputField Phone;
	///密码
	public InputField Password;
	public InputField Password1;
	public InputField verify;
	/// 验证码按钮
	public Button Getcode;
	/// 登录按钮
	public Button LoginButton;
	/// 返回按钮
	public Button ReturnButton;
	/// 是否发送验证码
	bool isvcode = false;
	/// 读秒总时长
	float TotalTime = 60f;
	// Use this for initialization
	void Start () {
		Getcode.onClick.AddListener (getvcode);
		LoginButton.onClick.AddListener (OnLoginButton);
		ReturnButton.onClick.AddListener (OnReturn);

	}

	// Update is called once per frame
	void Update () {
		// Unity reports the Android back key as Escape; on other platforms this check is skipped.
		if (Application.platform == RuntimePlatform.Android) {   //判断平台是不是Android平台  
			//按返回键返回上一个场景  
			if (Input.GetKeyDown (KeyCode.Escape)) {
				SceneManager.LoadScene (3);
			}
		}

		///如果已发送
		if (isvcode == true) {
			///总时长大于0，就让他一直跳
			if (TotalTime > 0) {
				///赋值到总时长中
				TotalTime -= Time.deltaTime;
                // Truncating the float makes the label count whole seconds; for example, 12.7
                // seconds left shows "12s".
                int seconds = (int)TotalTime;
                Getcode.transform.GetChild(0).GetComponent<Text>().text = seconds.ToString() + "s";

            } else {
				///还原
				Getcode.transform.GetChild (0).GetComponent<Text> ().text = "获取验证码";
				TotalTime = 60;
				isvcode = false;
			}
		}
	}



	public void getvcode() {
		getvcode (Phone.text);
	}

	// 获取验证码
	public void getvcode(string phone) {
		// Drops the request while a countdown is running; isvcode becomes true only after a 200
		// reply, not at send time.
		if (isvcode) {
			return;
		}
		HTTPRequest request = new HTTPRequest (new Uri (SMSLogin.sMSLogin.url+"api/index/sendPhone"),
			HTTPMethods.Post, OnVcodeRequestFinished);
		request.AddField ("phone", phone);
		request.Send ();
	}

	private void OnVcodeRequestFinished(HTTPRequest request, HTTPResponse response) {
		if (response == null) {
			Utility.MakeToast ("网络连接失败!");
			return;
		}
		Debug.Log(response.DataAsText);
		JsonData playerInfo = JsonMapper.ToObject(response.DataAsText);
		if ((int)playerInfo ["code"] == 200) {
			///返回码正确后，设为真读秒功能开启 Log打印出信息
			TotalTime = 60;
			isvcode = true;
			Debug.Log (playerInfo ["message"].ToString ());
		}else{
			Debug.Log(playerInfo["message"].ToString());
			// Unlike the success branch, a failure is shown to the user as well as logged.
			Utility.MakeToast (playerInfo["message"].ToString());
		}
	}

	public void OnLoginButton() {
		OnRegister(Phone.text,Password.text,Password1.text,verify.text);
	}

	///注册
	public void OnRegister(string Phone,string Password,string Password1,string verify) {
		HTTPRequest request = new HTTPRequest (new Uri (SMSLogin.sMSLogin.url+"api/Register/register"),
            HTTPMethods.Post, OnRegisterRequestFinished);
		request.AddField ("phone",Phone);
		request.AddField ("password", Password);
		request.AddField("password1", Password1);
		request.AddField ("verify", verify);
		request.Send ();
	}

	///获取表单
	private void OnRegisterRequestFinished(HTTPRequest request, HTTPResponse response) {
		if (response == null) {
			Utility.MakeToast ("网络连接失败!");
			return;
		}
		Debug.Log(response.DataAsText);
		JsonData playerInfo = JsonMapper.ToObject(response.DataAsText);
		if ((int)playerInfo ["code"] == 200) {
			Debug.Log (playerInfo ["code"].ToString ());

			SceneManager.LoadScene (3);
		}else{
			Debug.Log(playerInfo["message"].ToString());
			Utility.MakeToast(playerInfo["message"].ToString());
		}
	}

	/// 返回
	public void OnReturn() {
		SceneManager.LoadScene (3);
	}
}
