/*
 * Sends sign-up, login and SMS verification-code requests as form posts to paths under url, and
 * keeps a cooldown on code requests. getvcode does nothing while isvcode is set. isvcode is set
 * only when the code reply carries code 0, which also resets TotalTime to 90. Update then counts
 * TotalTime down by frame time until it reaches zero, clears isvcode and resets the timer, so
 * another code can be requested.
 */
using BestHTTP;
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;

public class Loginmgr : MonoBehaviour {

    /// <summary>
    /// True while the verification-code cooldown runs; getvcode checks it first.
    /// </summary>
    bool isvcode;
    /// <summary>
    /// Seconds left in the cooldown; it only counts down while isvcode is true.
    /// </summary>
    public float TotalTime = 90f;

    public string url = "https://www.demo-site.example/";
	
	// Update is called once per frame
	void Update () {



        if (isvcode)
        {
            // Example: at 60 fps each frame takes about 0.0167 s off, so 90 s runs out after about
            // 5400 frames. The last step may leave it slightly below zero before the reset.
            if (TotalTime > 0)
            {
                TotalTime -= Time.deltaTime;
            }
            else
            {
                TotalTime = 90;
                isvcode = false;
            }

        }
    }


    /// <param name="uname">Uname.</param>
    /// <param name="upsd">Upsd.</param>
    /// <param name="code">Code.</param>
    public void OnSignup(string uname,string upsd,string code)
    {
        HTTPRequest request = new HTTPRequest(new Uri(url+"index.php/signup"),HTTPMethods.Post, OnSignupRequestFinished);

        request.AddField("username", uname);
        request.AddField("password", upsd);
        request.AddField("vcode", code);
        request.Send();
    }

    void OnSignupRequestFinished(HTTPRequest request, HTTPResponse response) {      

        if (response == null)
        {
            Utility.MakeToast("网络连接失败!");
            return;
        }
        Debug.Log(response.DataAsText);
        // Parsing and the cast of data["code"] both sit inside the try, so a parse or cast failure
        // shows up as a toast of the exception's message.
        try
        {
            JsonData data = JsonMapper.ToObject(response.DataAsText);
            if((int)data["code"]==1)
            {
                //成功
            }
           
        }
        catch (Exception e)
        {
            Utility.MakeToast(e.Message);
        }

        
    }


    public void OnLogin(string uname, string upsd)
    {
        Debug.Log(uname);
        HTTPRequest request = new HTTPRequest(new Uri(url+"index.php/login"), HTTPMethods.Post, OnLoginRequestFinished);

        request.AddField("username", uname);
        request.AddField("password", upsd);
        request.Send();
    }

    void OnLoginRequestFinished(HTTPRequest request, HTTPResponse response)
    {

        if (response == null)
        {
            Utility.MakeToast("网络连接失败!");
            return;
        }
        Debug.Log(response.DataAsText);
        try
        {
            JsonData data = JsonMapper.ToObject(response.DataAsText);
            if ((int)data["code"] == 1)
            {
                //成功
            }
           

        }
        catch (Exception e)
        {
            Utility.MakeToast(e.Message);
        }
    }

    public void getvcode(string tel)
    {
        // Returns silently during the cooldown, so repeated taps send no further code requests.
        if (isvcode)
        {
            return;
        }
        HTTPRequest request = new HTTPRequest(new Uri(url + "index.php/Sms/getVcode"), HTTPMethods.Post, OnVcodeRequestFinished);

        request.AddField("tel", tel);
        request.Send();
    }

    void OnVcodeRequestFinished(HTTPRequest request, HTTPResponse response)
    {

        if (response == null)
        {
            Utility.MakeToast("网络连接失败!");
            return;
        }
        Debug.Log(response.DataAsText);
        JsonData data = JsonMapper.ToObject(response.DataAsText);
        // Only code 0 starts the cooldown; any other reply leaves isvcode false, so the user can
        // ask again at once.
        if ((int)data["code"] == 0)
        {
            //成功
            TotalTime = 90;
            isvcode = true;
        }


    }
}
