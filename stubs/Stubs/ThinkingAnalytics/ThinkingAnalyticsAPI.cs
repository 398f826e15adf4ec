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

        /// <summary>
        /// Project token: app id, server address, mode and time zone
        /// </summary>
        public class Token
        {
            public string appid;
            public string serverUrl;
            public TAMode mode;
            public TATimeZone timeZone;

            public Token(string appId, string serverUrl, TAMode mode, TATimeZone timeZone)
            {
                this.appid = appId;
                this.serverUrl = serverUrl;
                this.mode = mode;
                this.timeZone = timeZone;
            }
        }

        protected static bool m_bEnableLog = false;
        protected static Token m_kToken;
        protected static string m_kDistinctId;
        protected static Dictionary<string, object> m_kSuperProperties = new Dictionary<string, object>();

        public static void EnableLog(bool bEnable)
        {
            m_bEnableLog = bEnable;
        }

        public static void StartThinkingAnalytics(Token kToken)
        {
            m_kToken = kToken;
            _log("StartThinkingAnalytics appid=" + (kToken != null ? kToken.appid : "") + " server=" + (kToken != null ? kToken.serverUrl : ""));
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
            return m_kDistinctId ?? GetDeviceId();
        }

        public static void Track(string kEventName, Dictionary<string, object> kProperties)
        {
            _log("Track " + kEventName + " " + _toJson(kProperties));
        }

        public static void SetSuperProperties(Dictionary<string, object> kProperties)
        {
            if (kProperties != null)
            {
                foreach (KeyValuePair<string, object> kPair in kProperties)
                {
                    m_kSuperProperties[kPair.Key] = kPair.Value;
                }
            }
            _log("SetSuperProperties " + _toJson(kProperties));
        }

        public static void TimeEvent(string kEventName)
        {
            _log("TimeEvent " + kEventName);
        }

        public static void UserSet(Dictionary<string, object> kProperties)
        {
            _log("UserSet " + _toJson(kProperties));
        }

        public static void Flush()
        {
            _log("Flush");
        }

        protected static string _toJson(Dictionary<string, object> kProperties)
        {
            return kProperties == null ? "{}" : JsonConvert.SerializeObject(kProperties);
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
