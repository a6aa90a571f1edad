// Stand-in for the SMSSDK plug-in (cn.SMSSDK.Unity), the SMS verification service: getCode issues a random code
// and prints it as the SMS it would send; commitCode checks it and answers the handler.
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace cn.SMSSDK.Unity
{
    public enum CodeType { TextCode }

    public enum ActionType { CommitCode = 2 }

    public interface SMSSDKHandler
    {
        void onComplete(int action, object resp);
        void onError(int action, object resp);
    }

    public class SMSSDK : MonoBehaviour
    {
        static readonly System.Random random = new System.Random();
        readonly Dictionary<string, string> codes = new Dictionary<string, string>();
        SMSSDKHandler handler;

        /// <summary>
        /// The key, secret and warning flag are ignored in this stub, whereas the SMSSDK plug-in
        /// hands them to its service on start-up.
        /// </summary>
        public void init(string appKey, string appSecret, bool isWarn) { }

        public void setHandler(SMSSDKHandler handler) => this.handler = handler;

        public void getCode(CodeType type, string phoneNumber, string zone, string tempCode)
        {
            codes[zone + phoneNumber] = random.Next(1000, 10000).ToString();
            Debug.Log($"[SMS] to +{zone} {phoneNumber}: {codes[zone + phoneNumber]}");
        }

        public void commitCode(string phoneNumber, string zone, string code)
        {
            if (codes.TryGetValue(zone + phoneNumber, out string sent) && sent == code)
                handler.onComplete((int)ActionType.CommitCode, JsonMapper.ToJson(new Hashtable { ["phone"] = phoneNumber, ["country"] = zone }));
            else
                handler.onError((int)ActionType.CommitCode, JsonMapper.ToJson(new Hashtable { ["status"] = 468, ["description"] = "wrong code" }));
        }
    }
}
