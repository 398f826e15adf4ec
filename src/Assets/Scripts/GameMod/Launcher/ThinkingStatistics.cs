/*
 * Static wrapper over ThinkingAnalyticsAPI. Init creates a persistent GameObject holding the API
 * component, reads the server URL and app ID from the launcher config file, starts tracking, and
 * uses the device ID as the distinct ID. The other methods mostly parse a JSON string with
 * TD_MiniJSON into a dictionary and pass it on.
 */
using System;
using System.Collections.Generic;
using ThinkingAnalytics.Utils;
using ThinkingAnalytics;
using UnityEngine;

public class ThinkingStatistics
{
    /// <summary>
    /// Both fields are empty until Init loads them from the config file.
    /// </summary>
    private static string appId = "";          //app的记录ID
    private static string serverUrl = "";      //app的记录的服务器地址

    //在游戏的启动脚本(如main.cs) 中初始化，一定要先init之后才能跟踪事件，否则开始不会发
    public static void Init()
    {
        // DontDestroyOnLoad keeps the API component alive across scene loads.
        GameObject ta = new GameObject();
        ta.name = "ThinkingAnalytics";
        GameObject.DontDestroyOnLoad(ta);
        ta.AddComponent(typeof(ThinkingAnalyticsAPI));

        // The URL and app ID are read from the same local launcher config file.
        string strPath = LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER, LC_LauncherFileHelper.FileType.FT_CONFIG);
        serverUrl = UT_Helper.LoadTxtConfig(strPath, "TA_ServerURL");
        appId = UT_Helper.LoadTxtConfig(strPath, "TA_AppID");
        
        ThinkingAnalyticsAPI.EnableLog(true);
        
        ThinkingAnalyticsAPI.TATimeZone timeZone = ThinkingAnalyticsAPI.TATimeZone.Local;
        // The token uses the values just loaded, NORMAL mode and the local time zone.
        ThinkingAnalyticsAPI.StartThinkingAnalytics(new ThinkingAnalyticsAPI.Token(appId, serverUrl, ThinkingAnalyticsAPI.TAMode.NORMAL, timeZone));
        
        ThinkingAnalyticsAPI.SetNetworkType(ThinkingAnalyticsAPI.NetworkType.ALL);
        
        // customize the distinct id
        ThinkingAnalyticsAPI.Identify(ThinkingAnalyticsAPI.GetDeviceId());
    }

    public static void TrackEvent(string event_name, string json = "{}")
    {
        // A null or empty event name is ignored without tracking anything.
        if (String.IsNullOrEmpty(event_name))
        {
            return;
        }

        // The default "{}" produces an empty property set.
        Dictionary<string, object> properties = TD_MiniJSON.Deserialize(json);
        ThinkingAnalyticsAPI.Track(event_name, properties);
    }

    public static void SetSuperProperties(string json)
    {
        ThinkingAnalyticsAPI.SetSuperProperties(TD_MiniJSON.Deserialize(json));
    }

    public static void TimeEvent(string event_name)
    {
        ThinkingAnalyticsAPI.TimeEvent(event_name);
    }

    public static void UserSet(string json)
    {
        ThinkingAnalyticsAPI.UserSet(TD_MiniJSON.Deserialize(json));
    }

    public static void Flush()
    {
        ThinkingAnalyticsAPI.Flush();
    }
    
    public static String GetDistinctId()
    {
        return ThinkingAnalyticsAPI.GetDistinctId();
    }

}
