// Stand-in for the ThinkingAnalytics SDK (the analytics service, not on NuGet): a plain stand-in
// that sends nothing over the network and logs each call with Debug.Log while logging is on (EnableLog(true)).
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace ThinkingAnalytics
{
    public class ThinkingAnalyticsAPI : MonoBehaviour
    {
        public enum TAMode
        {
            NORMAL,
        }

        public enum TATimeZone
        {
            Local,
        }

        public enum NetworkType
        {
            ALL,
        }

        // project token: app id, server address, mode and time zone
        public class Token
        {
            public string appid;
            public string serverUrl;

            public Token(string appId, string serverUrl, TAMode mode, TATimeZone timeZone)
            {
                this.appid = appId;
                this.serverUrl = serverUrl;
            }
        }

        protected static bool m_bEnableLog = false;
        protected static string m_kDistinctId;

        public static void EnableLog(bool bEnable)
        {
            m_bEnableLog = bEnable;
        }

        public static void StartThinkingAnalytics(Token kToken)
        {
            _log("StartThinkingAnalytics appid=" + kToken.appid + " server=" + kToken.serverUrl);
        }

        public static void SetNetworkType(NetworkType eType)
        {
            _log("SetNetworkType " + eType);
        }

        public static string GetDeviceId()
        {
            return Environment.MachineName;
        }

        public static void Identify(string kDistinctId)
        {
            m_kDistinctId = kDistinctId;
            _log("Identify " + kDistinctId);
        }

        public static string GetDistinctId()
        {
            return m_kDistinctId;
        }

        public static void Track(string kEventName, Dictionary<string, object> kProperties)
        {
            _log("Track " + kEventName + " " + JsonConvert.SerializeObject(kProperties));
        }

        public static void SetSuperProperties(Dictionary<string, object> kProperties)
        {
            _log("SetSuperProperties " + JsonConvert.SerializeObject(kProperties));
        }

        public static void TimeEvent(string kEventName)
        {
            _log("TimeEvent " + kEventName);
        }

        public static void UserSet(Dictionary<string, object> kProperties)
        {
            _log("UserSet " + JsonConvert.SerializeObject(kProperties));
        }

        public static void Flush()
        {
            _log("Flush");
        }

        protected static void _log(string kText)
        {
            if (m_bEnableLog)
            {
                Debug.Log("[ThinkingAnalytics] " + kText);
            }
        }
    }
}
