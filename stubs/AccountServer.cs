// A working replacement of the app's account server, on this machine only (127.0.0.1): the calls that the
// scripts make, answered in JSON from state in memory. A code is printed on the console as the SMS it would
// send; sessions go by cookie. Usage: dotnet run --project stubs -- PORT
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using LitJson;

public class AccountServer
{
    static readonly Random random = new Random();
    readonly HttpListener listener = new HttpListener();
    readonly Dictionary<string, string> codes = new Dictionary<string, string>();
    readonly Dictionary<string, string> passwords = new Dictionary<string, string>();
    /// WeChat openID to the phone bound to it, empty while none is.
    readonly Dictionary<string, string> wechatPhones = new Dictionary<string, string>();
    /// Session cookie to its user: a phone, or "wx:" and an openID.
    readonly Dictionary<string, string> sessions = new Dictionary<string, string>();

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
        new AccountServer(port);
        Console.WriteLine($"Account server at http://127.0.0.1:{port}/");
        Thread.Sleep(Timeout.Infinite);
    }

    public AccountServer(int port)
    {
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        new Thread(() => { while (true) Answer(listener.GetContext()); }) { IsBackground = true }.Start();
    }

    void Answer(HttpListenerContext context)
    {
        string path = context.Request.Url.AbsolutePath.TrimStart('/');
        Stream body;
        if (path == "Static/images/header.jpg")
        {
            context.Response.ContentType = "image/jpeg";
            body = typeof(AccountServer).Assembly.GetManifestResourceStream("header.jpg");
        }
        else
        {
            NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
            string user = sessions.GetValueOrDefault(context.Request.Cookies["sid"]?.Value ?? string.Empty);
            context.Response.ContentType = "application/json; charset=utf-8";
            body = new MemoryStream(Encoding.UTF8.GetBytes(JsonMapper.ToJson(Route(path, form, user, context.Response))));
        }
        body.CopyTo(context.Response.OutputStream);
        context.Response.Close();
    }

    Hashtable Route(string path, NameValueCollection form, string user, HttpListenerResponse response)
    {
        string phone = form["phone"];
        switch (path)
        {
            case "api/index/sendPhone":
                return SendCode(phone) ? Reply(200, "验证码已发送") : Reply(400, "手机号格式不正确");
            case "api/Register/register":
                if (form["password"] != form["password1"]) return Reply(400, "两次输入的密码不一致");
                if (phone != null && passwords.ContainsKey(phone)) return Reply(400, "该手机号已注册");
                if (!TakeCode(phone, form["verify"])) return Reply(400, "验证码错误");
                passwords[phone] = form["password"];
                return Reply(200, "注册成功");
            case "api/user/login":
                bool byCode = form["verify"] != null;
                if (byCode ? !TakeCode(phone, form["verify"]) : !PasswordMatches(phone, form["password"]))
                    return Reply(400, byCode ? "验证码错误" : "手机号或密码错误");
                Hashtable login = Reply(200, "登录成功");
                login["token"] = StartSession(phone, response);
                return login;
            case "api/user/wx_login":
                string openID = form["openID"] ?? string.Empty;
                if (!wechatPhones.ContainsKey(openID)) wechatPhones[openID] = string.Empty;
                StartSession("wx:" + openID, response);
                Hashtable wechat = Reply(200, "登录成功");
                wechat["flag"] = wechatPhones[openID] == string.Empty ? 1 : 0;
                return wechat;
            case "" when form["phonebinding"] != null:
                if (user == null || !user.StartsWith("wx:")) return Reply(401, "请先微信登录");
                if (!TakeCode(form["phonebinding"], form["verify"])) return Reply(400, "验证码错误");
                wechatPhones[user.Substring("wx:".Length)] = form["phonebinding"];
                return Reply(200, "绑定成功");
            case "" when form["oldpassword"] != null:
                if (user == null || user.StartsWith("wx:")) return Reply(401, "请先登录");
                if (!PasswordMatches(user, form["oldpassword"])) return Reply(400, "原密码错误");
                if (string.IsNullOrEmpty(form["newpassword"]) || form["newpassword"] != form["againnewpassword"])
                    return Reply(400, "两次输入的新密码不一致");
                passwords[user] = form["newpassword"];
                return Reply(200, "密码修改成功");
            // Loginmgr's older calls: code 0 for a code sent, 1 for success.
            case "index.php/Sms/getVcode":
                return SendCode(form["tel"]) ? Reply(0, "验证码已发送") : Reply(-1, "手机号格式不正确");
            case "index.php/signup":
                if (form["username"] != null && passwords.ContainsKey(form["username"])) return Reply(0, "该手机号已注册");
                if (!TakeCode(form["username"], form["vcode"])) return Reply(0, "验证码错误");
                passwords[form["username"]] = form["password"];
                return Reply(1, "注册成功");
            case "index.php/login":
                if (!PasswordMatches(form["username"], form["password"])) return Reply(0, "手机号或密码错误");
                StartSession(form["username"], response);
                return Reply(1, "登录成功");
            default:
                response.StatusCode = 404;
                return Reply(404, "no such call: " + path);
        }
    }

    static Hashtable Reply(int code, string message) => new Hashtable { ["code"] = code, ["message"] = message };

    bool SendCode(string phone)
    {
        if (phone == null || phone.Length != 11 || !phone.All(char.IsDigit)) return false;
        codes[phone] = random.Next(100000, 1000000).ToString();
        Console.WriteLine($"[SMS] to {phone}: {codes[phone]}");
        return true;
    }

    /// A code is good for one use.
    bool TakeCode(string phone, string code) => phone != null && codes.TryGetValue(phone, out string sent) && sent == code && codes.Remove(phone);

    bool PasswordMatches(string phone, string password) => phone != null && passwords.TryGetValue(phone, out string known) && known == password;

    string StartSession(string user, HttpListenerResponse response)
    {
        string sid = Guid.NewGuid().ToString("N");
        sessions[sid] = user;
        response.SetCookie(new Cookie("sid", sid, "/"));
        return sid;
    }
}
