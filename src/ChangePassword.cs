/*
 * Lets a user change their password: Start wires the two buttons, and the change button posts the
 * old, new and repeated new password as form fields to the url held by SMSLogin.sMSLogin. The
 * reply callback shows the server's message as a toast, and the return button loads scene index 6.
 */
using BestHTTP;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChangePassword : MonoBehaviour {
    public Button Returnbutton;
    public InputField OldPassword;
    public InputField NewPassword;
    public InputField AgainNewPassword;
    public Button Change;
    // Use this for initialization
    void Start () {
        // Listeners are added once, in Start; adding them again would make one click send the
        // request twice.
        Returnbutton.onClick.AddListener(OnReturn);
        Change.onClick.AddListener(OnChange);
    }
    public void OnReturn()
    {
        SceneManager.LoadScene(6);
    }
    public void OnChange()
    {
        OnChangePassword();
    }
    public void OnChangePassword()
    {


        HTTPRequest request = new HTTPRequest(new System.Uri(SMSLogin.sMSLogin.url + string.Empty), HTTPMethods.Post, OnChangePasswordRequestFinished);
        request.AddField("oldpassword", OldPassword.text);
        request.AddField("newpassword", NewPassword.text);
        request.AddField("againnewpassword", AgainNewPassword.text);
        request.Send();
    }
    void OnChangePasswordRequestFinished(HTTPRequest request, HTTPResponse response)
    {
        // A null response means no reply arrived, so the JSON parsing below is skipped.
        if (response == null)
        {
            Utility.MakeToast("网络连接失败!");
            return;
        }
        Debug.Log(response.DataAsText);

        JsonData data = JsonMapper.ToObject(response.DataAsText);

        // Any code other than 200 takes the else branch; both branches toast the server's message
        // field and differ only in the log line.
        if ((int)data["code"] == 200)
        {
            Debug.Log("请求成功");
            Utility.MakeToast(data["message"].ToString());

        }
        else
        {

            Debug.Log("请求失败");
            Utility.MakeToast(data["message"].ToString());
        }
    }
}
