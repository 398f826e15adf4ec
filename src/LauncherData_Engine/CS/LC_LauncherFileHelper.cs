using System.IO;
using UnityEngine;

public class LC_LauncherFileHelper
{
    public enum DirType
    {
        DT_LOCAL_UPDATER,
        DT_LOCAL_LAUNCHER,
        DT_LOCAL_GAME,
        DT_LOCAL_GAME_HOTUPDATE,
        DT_LOCAL_PHOTO,
        DT_LOCAL_TEMP,
        DT_LOCAL_TEMP_LAUNCHER,
        DT_LOCAL_TEMP_GAME,
        DT_REMOTE_LAUNCHER,
        DT_REMOTE_GAME,
        DT_LOCAL_LOCALIZTION,
    }

    public enum FileType
    {
        FT_VERSION,
        FT_CONFIG,
        FT_PLAYERSETTING,
        FT_FILELIST,
        FT_GCLID,
        FT_LOCALIZATION_K2T,
        FT_LOCALIZATION_H2K,
        FT_LOCALIZATION_H2T,
        FT_LOCLIZATION_EXCEL,
        FT_LAUNCHER_EXE,
        FT_RO_EXE,
        FT_RO_ZIP,
    }

    protected static string m_kDirPath_Launcher = "";
    protected static string m_kDirPath_Game = "";
    protected static string m_kCDNUrl = "";
    protected static string m_kDirPath_Updater = "";
    protected static string m_kDirPath_Temp = "";
    protected static string m_kDirPath_Temp_LauncherData = "";
    protected static string m_kDirPath_Temp_GameData = "";
    protected static string m_kDirPath_Localization = "";


    protected static string m_kFileName_Version = "version.txt";
    protected static string m_kFileName_FileList = "filelist.txt";
    protected static string m_kFileName_Config = "config.ini";
    protected static string m_kFileName_PlayerSetting = "playersetting.ini";
    protected static string m_kFileName_gclID = "gclid.txt";
    protected static string m_kFileName_K2T = "k2t.txt";
    protected static string m_kFileName_H2K = "h2k.txt";
    protected static string m_kFileName_H2T = "h2t.txt";
    protected static string m_kFileName_localizationExcel = "localization.xlsx";
    protected static string m_kFileName_Font = "Common.ttf";

    public static string CDNUrl
    {
        get
        {
            return m_kCDNUrl;
        }
    }

    public static void Init()
    {
        m_kDirPath_Launcher = Directory.GetCurrentDirectory().Replace('\\', '/') + "/";
        m_kDirPath_Temp = m_kDirPath_Launcher + "_temp/";
        m_kDirPath_Updater = m_kDirPath_Launcher + "_updater/";
        m_kDirPath_Temp_LauncherData = m_kDirPath_Temp + "LauncherData/";
        m_kDirPath_Temp_GameData = m_kDirPath_Temp + "GameData/";
        m_kDirPath_Localization = m_kDirPath_Launcher + "_localization/";


        string playerSettingPath = GetFilePath(DirType.DT_LOCAL_LAUNCHER, FileType.FT_PLAYERSETTING);
        string versionFilePath = GetFilePath(DirType.DT_LOCAL_LAUNCHER, FileType.FT_VERSION);

        m_kDirPath_Game = UT_Helper.LoadTxtConfig(playerSettingPath, "GameDir");
        if (string.IsNullOrEmpty(m_kDirPath_Game))
        {
            m_kDirPath_Game = UT_Helper.LoadTxtConfig(versionFilePath, "GameDir");
        }

        if (string.IsNullOrEmpty(m_kDirPath_Game))
        {
            // 默认設置為launcher的同級目錄下
            m_kDirPath_Game = m_kDirPath_Launcher + "ROO_PC/";
        }

        if (!string.IsNullOrEmpty(m_kDirPath_Game) && !m_kDirPath_Game.EndsWith("/"))
        {
            m_kDirPath_Game += "/";
        }

        m_kCDNUrl = UT_Helper.LoadTxtConfig(GetFilePath(DirType.DT_LOCAL_LAUNCHER, FileType.FT_CONFIG), "CDN");
    }

    public static string GetDirPath(DirType eDirType)
    {
        switch (eDirType)
        {
            case DirType.DT_LOCAL_UPDATER:
                return m_kDirPath_Updater;
            case DirType.DT_LOCAL_LAUNCHER:
                return m_kDirPath_Launcher;
            case DirType.DT_LOCAL_GAME:
                return m_kDirPath_Game;
            case DirType.DT_LOCAL_GAME_HOTUPDATE:
                return m_kDirPath_Game + "/ro_Data/StreamingAssets/HotUpdate/";
            case DirType.DT_LOCAL_TEMP:
                return m_kDirPath_Temp;
            case DirType.DT_LOCAL_TEMP_LAUNCHER:
                return m_kDirPath_Temp_LauncherData;
            case DirType.DT_LOCAL_TEMP_GAME:
                return m_kDirPath_Temp_GameData;
            case DirType.DT_REMOTE_LAUNCHER:
                return m_kCDNUrl + "LauncherData/";
            case DirType.DT_REMOTE_GAME:
                return m_kCDNUrl + "GameData/";
            case DirType.DT_LOCAL_LOCALIZTION:
                return m_kDirPath_Localization;

        }
        return "";
    }

    public static void SetDirPath(DirType eDirType, string kValue)
    {
        kValue = UT_Helper.FormatFilePath(kValue);
        if (eDirType == DirType.DT_LOCAL_GAME)
        {
            m_kDirPath_Game = kValue;
        }
        else
        {
            Debug.LogError("can't set path " + kValue);
        }
    }

    public static string GetFilePath(DirType eDirType, FileType eFileType)
    {
        string kDirPath = GetDirPath(eDirType);
        switch (eFileType)
        {
            case FileType.FT_VERSION:
                {
                    return kDirPath + m_kFileName_Version;
                }
            case FileType.FT_FILELIST:
                {
                    return kDirPath + m_kFileName_FileList;
                }
            case FileType.FT_CONFIG:
                {
                    return kDirPath + m_kFileName_Config;
                }
            case FileType.FT_PLAYERSETTING:
                {
                    return kDirPath + m_kFileName_PlayerSetting;
                }
            case FileType.FT_GCLID:
                {
                    return kDirPath + m_kFileName_gclID;
                }
            case FileType.FT_LOCALIZATION_K2T:
                {
                    return kDirPath + m_kFileName_K2T;
                }
            case FileType.FT_LOCALIZATION_H2K:
                {
                    return string.Format("{0}{1}/{2}", kDirPath, LC_Localization.Instance.language, m_kFileName_H2K);
                }
            case FileType.FT_LOCALIZATION_H2T:
                {
                    return string.Format("{0}{1}/{2}", kDirPath, LC_Localization.Instance.language, m_kFileName_H2T);
                }
            case FileType.FT_LOCLIZATION_EXCEL:
                {
                    return string.Format("{0}{1}/{2}", kDirPath, LC_Localization.Instance.language, m_kFileName_localizationExcel);
                }
            case FileType.FT_LAUNCHER_EXE:
                {
                    return kDirPath + Application.productName + ".exe";
                }
            case FileType.FT_RO_EXE:
                {
                    return kDirPath + "/ro.exe";
                }
            case FileType.FT_RO_ZIP:
                {
                    return kDirPath + "/temp.zip";
                }
        }
        return "";
    }

    public static void CopyFolder(string sourceDir, string destDir, bool deleteSourceDir = false)
    {
        if (!Directory.Exists(destDir))
        {
            Directory.CreateDirectory(destDir);
        }

        string[] files = Directory.GetFiles(sourceDir, "*", SearchOption.AllDirectories);
        foreach (string file in files)
        {
            FileInfo fileInfo = new FileInfo(file);
            string destFileDir = Path.Combine(destDir, Path.GetDirectoryName(file.Substring(sourceDir.Length).TrimStart('/', '\\')));

            if (!Directory.Exists(destFileDir))
            {
                Directory.CreateDirectory(destFileDir);
            }

            File.Copy(file, Path.Combine(destFileDir, fileInfo.Name), true);
        }

        if (deleteSourceDir)
        {
            Directory.Delete(sourceDir, true);
        }
    }
}
