using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using UnityEngine;

/// <summary>
/// 通用工具 (config files, versions, file lists, paths and formatting)
/// </summary>
public static class UT_Helper
{
    #region 配置文件 key=value
    //key 的值; 文件或 key 不存在返回 null
    public static string LoadTxtConfig(string strPath, string strKey)
    {
        foreach (string strLine in LoadTxtAllConfig(strPath))
        {
            if (strLine.StartsWith(strKey + "="))
            {
                return strLine.Substring(strKey.Length + 1);
            }
        }
        return null;
    }

    //替换 key 的行, 没有则追加; 文件不存在则创建
    public static void SaveTxtConfig(string strPath, string strKey, string strValue)
    {
        List<string> kLines = LoadTxtAllConfig(strPath);
        int iIndex = kLines.FindIndex(s => s.StartsWith(strKey + "="));
        if (iIndex < 0)
        {
            kLines.Add(strKey + "=" + strValue);
        }
        else
        {
            kLines[iIndex] = strKey + "=" + strValue;
        }
        SaveTxtAllConfig(strPath, kLines);
    }

    //所有非空行; 文件不存在返回空列表
    public static List<string> LoadTxtAllConfig(string strPath)
    {
        if (!File.Exists(strPath))
        {
            return new List<string>();
        }
        return File.ReadAllLines(strPath).Where(s => s.Length > 0).ToList();
    }

    //写入所有行, 目录不存在则创建
    public static void SaveTxtAllConfig(string strPath, List<string> kLines)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(strPath)));
        File.WriteAllLines(strPath, kLines);
    }
    #endregion

    //安装目录可用: 非空, 只含可打印 ASCII (游戏不支持中文等路径)
    public static bool CheckDirValid(string strDir)
    {
        return !string.IsNullOrEmpty(strDir) && strDir.All(c => c >= 0x20 && c <= 0x7E);
    }

    #region 事件
    public static void NotifyEvent(LC_Event kEvent)
    {
        MainAPP.Instance.NotifyEvent(kEvent);
    }

    //弹出提示: 该类型的事件, 文本存在类型名之下
    public static void ShowNotifyDialog(string strText, enum_EventType eEventType)
    {
        LC_Event kEvent = new LC_Event();
        kEvent.m_eEventType = eEventType;
        kEvent.m_kVariableMap.SetString(eEventType.ToString(), strText);
        NotifyEvent(kEvent);
    }

    public static void MarkSemaphore(LC_SemaphoreManager.SemaphoreTag eTag)
    {
        LC_SemaphoreManager.Instance.MarkSemaphore(new LC_Semaphore(eTag));
    }
    #endregion

    #region 版本
    //点分版本号逐段比较数值: a<b 小于 0, 相等 0, a>b 大于 0
    public static int CompareVersion(string strVersionA, string strVersionB)
    {
        int[] kA = Array.ConvertAll(strVersionA.Split('.'), int.Parse);
        int[] kB = Array.ConvertAll(strVersionB.Split('.'), int.Parse);
        for (int i = 0; i < kA.Length && i < kB.Length; i++)
        {
            if (kA[i] != kB[i])
            {
                return kA[i].CompareTo(kB[i]);
            }
        }
        return kA.Length.CompareTo(kB.Length);
    }

    //客户端版本 X.Y.Z_N: 相同返回 0, X.Y.Z 不同返回 1 (需要整包), 只有 N 不同返回 2 (补丁)
    public static int ComparePCVersion(string strLocalVersion, string strTargetVersion)
    {
        string[] kLocal = strLocalVersion.Split('_');
        string[] kTarget = strTargetVersion.Split('_');
        if (CompareVersion(kLocal[0], kTarget[0]) != 0)
        {
            return 1;
        }
        return kLocal[1] == kTarget[1] ? 0 : 2;
    }
    #endregion

    #region 文件列表
    public static long ComputeFileTotalSize(List<LC_LauncherLogic.FileDetail> kFileList)
    {
        return kFileList.Sum(k => k.m_lFileSize);
    }

    //远端列表分为一致的 (本地有同路径同名同MD5) 和有差异的
    public static void ComputeFileDiffList(List<LC_LauncherLogic.FileDetail> kRemoteList, List<LC_LauncherLogic.FileDetail> kLocalList,
        ref List<LC_LauncherLogic.FileDetail> kDiffList, ref List<LC_LauncherLogic.FileDetail> kSameList)
    {
        HashSet<string> kLocalSet = new HashSet<string>(kLocalList.Select(k => k.m_kFilePath + k.m_kFileName + "=" + k.m_kMD5));
        foreach (LC_LauncherLogic.FileDetail kRemote in kRemoteList)
        {
            bool bSame = kLocalSet.Contains(kRemote.m_kFilePath + kRemote.m_kFileName + "=" + kRemote.m_kMD5);
            (bSame ? kSameList : kDiffList).Add(kRemote);
        }
    }
    #endregion

    #region 目录
    //清空目录内容 (不存在则创建)
    public static void ClearDir(string strDir)
    {
        DeleteDirectory(strDir);
        Directory.CreateDirectory(strDir);
    }

    //删除目录及其所有内容; 不存在则什么都不做
    public static void DeleteDirectory(string strDir)
    {
        if (Directory.Exists(strDir))
        {
            Directory.Delete(strDir, true);
        }
    }

    public static void GetAllFilesInDir(DirectoryInfo kDirInfo, ref List<FileInfo> kFileList)
    {
        kFileList.AddRange(kDirInfo.GetFiles("*", SearchOption.AllDirectories));
    }
    #endregion

    #region 格式化
    //文件大小: "512 B", "1.50 KB", "12.30 MB", "2.00 GB"
    public static string FormatFileSize(long lSize)
    {
        if (lSize < 1024)
        {
            return lSize + " B";
        }
        if (lSize < 1024 * 1024)
        {
            return (lSize / 1024.0).ToString("0.00") + " KB";
        }
        if (lSize < 1024 * 1024 * 1024)
        {
            return (lSize / (1024.0 * 1024)).ToString("0.00") + " MB";
        }
        return (lSize / (1024.0 * 1024 * 1024)).ToString("0.00") + " GB";
    }

    //秒数转为 HH:MM:SS
    public static string FormatSecondsToHMS(int iSeconds)
    {
        return string.Format("{0:00}:{1:00}:{2:00}", iSeconds / 3600, iSeconds % 3600 / 60, iSeconds % 60);
    }

    public static string FormatFilePath(string strPath)
    {
        return strPath.Replace('\\', '/');
    }

    //目录部分, 带末尾的 '/' ("a/b/c.txt" => "a/b/")
    public static string GetFilePath(string strPath)
    {
        return strPath.Substring(0, strPath.LastIndexOf('/') + 1);
    }

    //文件名部分 ("a/b/c.txt" => "c.txt")
    public static string GetFileName(string strPath)
    {
        return strPath.Substring(strPath.LastIndexOf('/') + 1);
    }

    //Unix 时间戳 (秒) 转为本地时间
    public static DateTime TimeStampToDate(long lTimeStamp)
    {
        return DateTimeOffset.FromUnixTimeSeconds(lTimeStamp).LocalDateTime;
    }
    #endregion

    #region 其他
    //文件的 MD5, 小写十六进制
    public static string GetMD5HashFromFile(string strPath)
    {
        using (FileStream kStream = File.OpenRead(strPath))
        using (MD5 kMD5 = MD5.Create())
        {
            return BitConverter.ToString(kMD5.ComputeHash(kStream)).Replace("-", "").ToLowerInvariant();
        }
    }

    public static void SetActive(GameObject kGo, bool bActive)
    {
        if (kGo != null)
        {
            kGo.SetActive(bActive);
        }
    }

    public static string ConvertImageToBase64(string strPath)
    {
        return Convert.ToBase64String(File.ReadAllBytes(strPath));
    }
    #endregion
}
