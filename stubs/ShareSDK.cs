// Stand-in for the ShareSDK plug-in (cn.sharesdk.unity3d), used here for WeChat sign-in. It holds the WeChat
// account that the host gives it, as the phone's WeChat app would: Authorize answers with that account, and is
// cancelled while none is given. MiniJsonExtensions hands on to LitJson.
using System.Collections;
using LitJson;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType { SMS = 3, WeChat = 22 }

    public enum ResponseState { Success, Fail, Cancel }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        /// The signed-in WeChat account: userName, userGender, openID, userIcon, token.
        static Hashtable account;
        static bool authorized;
        int requests;

        public EventHandler authHandler;

        /// The host signs a WeChat account in on the phone (null signs out); it is not yet authorized for the app.
        public static void SignIn(Hashtable wechatAccount)
        {
            account = wechatAccount;
            authorized = false;
        }

        public bool IsAuthorized(PlatformType platform) => authorized;

        public Hashtable GetAuthInfo(PlatformType platform) => authorized ? account : new Hashtable();

        public int Authorize(PlatformType platform)
        {
            authorized = account != null;
            authHandler(++requests, authorized ? ResponseState.Success : ResponseState.Cancel, platform, account);
            return requests;
        }

        public void CancelAuthorize(PlatformType platform) => authorized = false;
    }

    public static class MiniJsonExtensions
    {
        public static string toJson(this Hashtable obj) => JsonMapper.ToJson(obj);

        public static Hashtable hashtableFromJson(this string json)
        {
            JsonData data = JsonMapper.ToObject(json);
            var table = new Hashtable();
            foreach (string key in data.Keys) table[key] = data[key];
            return table;
        }
    }
}
