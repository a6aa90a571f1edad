/*
 * Runs the account flows end to end against the in-process server: SMS-code login, registration,
 * password login and change, WeChat login with phone binding, logout, the SMS SDK scene and the
 * older Loginmgr calls. Each test types into fields and clicks buttons through Run. Where a
 * verification code is needed, it reads the code back from the printed output with Code, then
 * types it. Results are checked through the printed messages, the scene index reached and the
 * saved token file.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class AccountTests : Play
{
    [Fact]
    public void SmsCodeLoginCountsDownAndOpensThePersonalCentre()
    {
        string phone = NewPhone();
        // The wait lets the countdown tick before the button's label is read.
        string sent = Run($"type Phone {phone}", "click Getcode", "wait 1");
        Assert.Equal("58s", Label("Getcode"));

        // A wrong code prints the error and leaves the scene index unchanged.
        Assert.Contains("验证码错误", Run("type Verify 000000", "click Login"));
        Assert.Equal(3, SceneManager.current);

        Run($"type Verify {Code(sent, phone)}", "click Login");
        Assert.Equal(6, SceneManager.current);
        Assert.NotEmpty(ControlCenter.controlCenter.Usertoken);
        // The token is written to the file at filepath exactly as held in Usertoken.
        Assert.Equal(ControlCenter.controlCenter.Usertoken, File.ReadAllText(ControlCenter.controlCenter.filepath));
    }

    [Fact]
    public void AnEmptyPhoneGetsNoCode()
    {
        Assert.Contains("手机号格式不正确", Run("click Getcode", "wait 1"));
        // Without a valid phone the countdown never starts, so the label stays empty.
        Assert.Equal(string.Empty, Label("Getcode"));
    }

    [Fact]
    public void RegistrationNeedsMatchingPasswordsAndLeadsToTheLogin()
    {
        string phone = NewPhone();
        string sent = Run("scene 4", $"type Phone {phone}", "click Getcode", "type Password one", "type Password1 two");
        // Scene 4's code field is named verify, in lower case, unlike Verify in scene 3.
        Assert.Contains("两次输入的密码不一致", Run($"type verify {Code(sent, phone)}", "click LoginButton"));
        Assert.Equal(4, SceneManager.current);

        // The phone, code and first password stay typed from the earlier run, since no scene
        // command reloads scene 4 in between.
        Run("type Password1 one", "click LoginButton");
        Assert.Equal(3, SceneManager.current);
    }

    [Fact]
    public void PasswordLoginOfARegisteredPhone()
    {
        string phone = NewPhone();
        SignUp(phone, "secret");
        Assert.Contains("手机号或密码错误", Run("scene 5", $"type Phone {phone}", "type Password wrong", "click LoginButton"));
        Assert.Equal(5, SceneManager.current);

        Run("type Password secret", "click LoginButton");
        Assert.Equal(6, SceneManager.current);
        Assert.Equal(ControlCenter.controlCenter.Usertoken, File.ReadAllText(ControlCenter.controlCenter.filepath));
    }

    [Fact]
    public void WechatLoginWithoutAnAccountIsCancelled()
    {
        // No WeChat account is set here, because the Play constructor calls ShareSDK.SignIn with
        // null.
        Assert.Contains("登录被取消!", Run("click WechatLoginButton"));
        Assert.Equal(3, SceneManager.current);
    }

    [Fact]
    public void WechatLoginBindsAPhoneOnceAndThenOpensThePersonalCentre()
    {
        // The first login of an unbound WeChat account leads to scene 9 and saves its
        // authorisation, including the id given on the wechat command, in AuthInfo.dat.
        Run("wechat Tom m wx-tom icon.png tok", "click WechatLoginButton");
        Assert.Equal(9, SceneManager.current);
        Assert.Contains("wx-tom", File.ReadAllText(Path.Combine(Application.persistentDataPath, "AuthInfo.dat")));

        string phone = NewPhone();
        string sent = Run($"type phoneBinding {phone}", "click Getcode");
        Assert.Contains("验证码错误", Run("type Verify 000000", "click Bindingbutton"));
        Assert.Contains("绑定成功", Run($"type Verify {Code(sent, phone)}", "click Bindingbutton"));

        // Once the phone is bound on the server, the same WeChat account logs straight in to scene
        // 6.
        Run("scene 3", "wechat Tom m wx-tom icon.png tok", "click WechatLoginButton");
        Assert.Equal(6, SceneManager.current);
    }

    [Fact]
    public void PasswordChangeNeedsTheOldPassword()
    {
        string phone = NewPhone();
        SignUp(phone, "old");
        Run("scene 5", $"type Phone {phone}", "type Password old", "click LoginButton", "scene 8");
        Assert.Contains("原密码错误", Run("type OldPassword bad", "type NewPassword new", "type AgainNewPassword new", "click Change"));
        // The new-password fields keep their values from the previous run, so only the old
        // password is retyped.
        Assert.Contains("密码修改成功", Run("type OldPassword old", "click Change"));

        Run("scene 3", "scene 5", $"type Phone {phone}", "type Password new", "click LoginButton");
        Assert.Equal(6, SceneManager.current);
    }

    [Fact]
    public void LogoutDeletesTheTokenFile()
    {
        string phone = NewPhone();
        string sent = Run($"type Phone {phone}", "click Getcode");
        Run($"type Verify {Code(sent, phone)}", "click Login", "click LogOut");
        Assert.False(File.Exists(ControlCenter.controlCenter.filepath));
        Assert.Equal(1, SceneManager.current);
    }

    [Fact]
    public void SmssdkLoginChecksTheCode()
    {
        string phone = NewPhone();
        string sent = Run($"scene {Scenes.SMSSDKLoginScene}", $"type PhomeNumberInput {phone}", "click SMSLoginButton");
        // This scene uses its own field names, PhomeNumberInput and VerificationInput, and prints
        // the verified phone on success.
        Assert.Contains("短信验证失败", Run("type VerificationInput 0", "click VerificationButton"));

        Assert.Contains("手机用户：" + phone, Run($"type VerificationInput {Code(sent, phone)}", "click VerificationButton"));
        Assert.Equal(6, SceneManager.current);
    }

    [Fact]
    public void SmssdkSceneWechatButtonAuthorizesAndReturnsToTheLogin()
    {
        Assert.Contains("微信用户:Ann", Run($"scene {Scenes.SMSSDKLoginScene}", "wechat Ann f wx-ann icon.png tok", "click WechatLoginButton"));
        Assert.Equal(3, SceneManager.current);
    }

    [Fact]
    public void LoginmgrRegistersAndLogsInByTheOlderCalls()
    {
        string phone = NewPhone();
        string sent = Run("scene 1", $"call getvcode {phone}");
        // For getvcode a code of 0 means the code was sent, while OnSignup and OnLogin report
        // success as 1 and a bad password as 0.
        Assert.Contains("\"code\":0", sent);
        Assert.Contains("\"code\":1", Run($"call OnSignup {phone} pw {Code(sent, phone)}"));
        Assert.Contains("\"code\":1", Run($"call OnLogin {phone} pw"));
        Assert.Contains("\"code\":0", Run($"call OnLogin {phone} bad"));
    }

    [Fact]
    public void EveryAccountCallSaysSoWhenTheServerCannotBeReached()
    {
        // Nothing listens on this port, so every request fails; the change lasts only for this
        // test, since the Play constructor resets Scenes.server.
        Scenes.server = $"http://127.0.0.1:{FreePort()}/";
        // A WeChat account is set so that the WeChat button reaches the network instead of being
        // cancelled.
        Run("wechat Tom m wx-tom icon.png tok");
        foreach (var (scene, touch) in new[] {
            (3, "click Getcode"), (3, "click Login"), (3, "click WechatLoginButton"), (4, "click Getcode"), (4, "click LoginButton"),
            (5, "click LoginButton"), (8, "click Change"), (9, "click Getcode"), (9, "click Bindingbutton"),
            (1, "call getvcode 1"), (1, "call OnSignup a b c"), (1, "call OnLogin a b") })
        {
            // Each touch runs in a freshly loaded scene and must print the network failure
            // message.
            Assert.Contains("网络连接失败!", Run($"scene {scene}", touch));
        }
    }

    [Fact]
    public void BackButtonsAndTheBackKeyLeadWhereTheScriptsSay()
    {
        // Each row gives the scene loaded, the touch, and the scene index it must lead to.
        foreach (var (scene, touch, target) in new[] {
            (3, "click ReturnButton", 1), (3, "click Register", 4), (3, "click Password", 5), (3, "key Escape", 1),
            (4, "click ReturnButton", 3), (4, "key Escape", 3), (5, "click ReturnButton", 3), (5, "key Escape", 3),
            (8, "click Returnbutton", 6), (9, "click Returnbutton", 3) })
        {
            Run($"scene {scene}", touch);
            Assert.Equal(target, SceneManager.current);
        }
    }
}
