using System.Collections.Generic;
using System.IO;
using UnityEngine;
using MoonCommonLib;
using System;
using System.Text;
using UnityEngine.SceneManagement;

public class LC_Localization
{


    public string[] validLanguages;
    private Font font;
    public Font Font
    {
        get { return font; }
    }
    public ELanguage language = ELanguage.TraditionalChinese;
    private Dictionary<string, string> k2tDic = new Dictionary<string, string>();
    private Dictionary<uint, string> h2tDic = new Dictionary<uint, string>();

    private Action ChangeLanguageAction;

    private static LC_Localization instance;

    public static LC_Localization Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LC_Localization();
            }
            return instance;
        }
    }

    public void Init()
    {
        // 读取图标， 字体
        string sConfigPath = LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER, LC_LauncherFileHelper.FileType.FT_CONFIG);
        string sPlayerSettingPath = LC_LauncherFileHelper.GetFilePath( LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER, LC_LauncherFileHelper.FileType.FT_PLAYERSETTING);

        validLanguages = UT_Helper.LoadTxtConfig(sConfigPath, "ValidLanguages").Split('|');
        language = (ELanguage)int.Parse(UT_Helper.LoadTxtConfig(sPlayerSettingPath, "Language"));

        string s = LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_LOCALIZTION, LC_LauncherFileHelper.FileType.FT_LOCALIZATION_H2T);
        string[] h2tArr = File.ReadAllLines(s, Encoding.UTF8);

        for (int i = 0; i < h2tArr.Length; i++)
        {
            string[] splits = h2tArr[i].Split('\t');
            h2tDic[uint.Parse(splits[0])] = splits[1];
        }

        s = LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_LOCALIZTION, LC_LauncherFileHelper.FileType.FT_LOCALIZATION_K2T);
        string[] k2tArr = File.ReadAllLines(s, Encoding.UTF8);

        for (int i = 0; i < k2tArr.Length; i++)
        {
            string[] splits = k2tArr[i].Split('\t');
            k2tDic[splits[0]] = splits[1];
        }

        font = Resources.Load<Font>(string.Format("UI/font/{0}/Common", language));
        ReloadAll();
    }

    /// <summary>
    /// 切换语言使用
    /// </summary>
    public void ChangeLanguage(ELanguage targetLanguage)
    {
        if (language == targetLanguage)
            return;
        language = targetLanguage;
        // 持久化语言文件
        string sPlayerSettingPath = LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER, LC_LauncherFileHelper.FileType.FT_PLAYERSETTING);
        UT_Helper.SaveTxtConfig(sPlayerSettingPath, "Language", ((int)language).ToString());

        Init();
        MainAPP.Instance.m_kUISys_Launcher.m_kPage_Main.m_kCom_ShowCase.RefreshConfig();
        MainAPP.Instance.m_kUISys_Launcher.m_kPage_Main.m_kCom_Announce.RefreshConfig();
    }

    public string Lang(string key)
    {
        if (k2tDic.ContainsKey(key))
        {
            uint hash = HashUtil.GetHash(k2tDic[key]);
            if (h2tDic.ContainsKey(hash))
            {
                return h2tDic[hash];
            }
        }
        return key;
    }

    public string GetStringByHash(uint hash)
    {
        string v;
        h2tDic.TryGetValue(hash, out v);
        return v;
    }

    public void RegisterStringLocal(Action refreshText)
    {
        ChangeLanguageAction += refreshText;
    }

    public void RemoveStringLocal(Action refreshText)
    {
        ChangeLanguageAction -= refreshText;
    }

    public void ReloadAll()
    {
        if (ChangeLanguageAction != null)
        {
            ChangeLanguageAction();
        }
    }

    public string GetReqHeaderValue()
    {
        string value = "en";

        switch (language)
        {
            case ELanguage.SimplifiedChinese:
                value = "zh";
                break;
            case ELanguage.TraditionalChinese:
                value = "zh_tw";
                break;
            case ELanguage.English:
                value = "en";
                break;
            case ELanguage.Thai:
                value = "th";
                break;

            case ELanguage.Indonesian:
                value = "in";
                break;

            default:
                break;
        }

        return value;
    }
}
