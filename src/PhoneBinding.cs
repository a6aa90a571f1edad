/*
 * Drives a phone-binding screen: getvcode asks the server to text a verification code, and a code
 * of 200 in the reply starts a 60-second countdown that Update paints onto the Text in the Getcode
 * button's first child. While isvcode is true, further code requests are dropped, so no resend can
 * happen until Update resets the timer and the flag. OnBinding posts the phone and the code, and
 * the server's message is shown whatever the result.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using BestHTTP;
using LitJson;
using System;

public class PhoneBinding : MonoBehaviour {

	public Button Returnbutton;
	///手机
	public InputField phoneBinding;

	public InputField Verify;

	public Button Bindingbutton;

	/// 验证码按钮
	public Button Getcode;

	/// 是否发送验证码
	bool isvcode = false;

	/// 读秒总时长
	float TotalTime = 60f;
	// Use this for initialization
	void Start () {
		Returnbutton.onClick.AddListener (OnReturn);
		Bindingbutton.onClick.AddListener (OnBinding);
		Getcode.onClick.AddListener(getvcode);

	}

	// Update is called once per frame
	void Update () {
		///如果已发送
		if (isvcode == true) {
			///总时长大于0，就让他一直跳
			if (TotalTime > 0) {
				///赋值到总时长中
				TotalTime -= Time.deltaTime;
				// The cast truncates, so 59.98 seconds left shows "59s" and the last second shows
				// "0s" until the reset branch runs.
				int seconds = (int)TotalTime;
				Getcode.transform.GetChild (0).GetComponent<Text> ().text = seconds.ToString () + "s";
			}else {
				///还原
				Getcode.transform.GetChild (0).GetComponent<Text> ().text = "获取验证码";
				TotalTime = 60;
				isvcode = false;
			}
		}
	}

	public void getvcode() {
		getvcode (phoneBinding.text);
	}

	// 获取验证码
	public void getvcode(string phone) {
		// Blocks a resend during the countdown; the flag is only set once the server answers with
		// 200, not when the request is sent.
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
		}
	}

	/// 返回
	public void OnReturn() {
		SceneManager.LoadScene (3);
	}

	public void OnBinding () {
		OnPhoneBinding(phoneBinding.text, Verify.text);
	}

	///手机关联
	public void OnPhoneBinding(string phonebinding,string verify) {
		HTTPRequest request = new HTTPRequest (new Uri (SMSLogin.sMSLogin.url+""),
			HTTPMethods.Post, OnPhoneBindingRequestFinished);
		request.AddField ("phonebinding", phonebinding);
		request.AddField ("verify", verify);
		request.Send ();
	}

	/// <summary>
	/// Both branches toast the server's message; only the log line differs.
	/// </summary>
	private void OnPhoneBindingRequestFinished(HTTPRequest request, HTTPResponse response) {
		if (response == null) {
			Utility.MakeToast ("网络连接失败!");
			return;
		}
		Debug.Log(response.DataAsText);
		JsonData playerInfo = JsonMapper.ToObject(response.DataAsText);
		if ((int)playerInfo ["code"] == 200) {
			Debug.Log ("请求成功");
			Utility.MakeToast (playerInfo ["message"].ToString ());
		}else{
			Debug.Log ("请求失败");
			Utility.MakeToast (playerInfo ["message"].ToString ());
		}
	}
}
