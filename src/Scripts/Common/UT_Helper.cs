using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// 通用工具 (config files, versions, file lists, paths and formatting)
/// </summary>
public static class UT_Helper
{
    #region 配置文件 key=value
    /// <summary>
    /// 读取 key=value 配置中 key 的值; 文件或 key 不存在返回 null
    /// </summary>
    public static string LoadTxtConfig(string strPath, string strKey)
    {
        if (string.IsNullOrEmpty(strPath) || !File.Exists(strPath))
        {
            return null;
        }

        foreach (string strLine in File.ReadAllLines(strPath, Encoding.UTF8))
        {
            string strLineKey;
            string strValue;
            if (_splitConfigLine(strLine, out strLineKey, out strValue) && strLineKey == strKey)
            {
                return strValue;
            }
        }
        return null;
    }

    /// <summary>
    /// 保存 key=value: 替换已有的行, 没有则追加; 文件不存在则创建
    /// </summary>
    public static void SaveTxtConfig(string strPath, string strKey, string strValue)
    {
        List<string> kLines = new List<string>();
        if (File.Exists(strPath))
        {
            kLines.AddRange(File.ReadAllLines(strPath, Encoding.UTF8));
        }

        string strNewLine = strKey + "=" + (strValue ?? "");
        bool bFound = false;
        for (int i = 0; i < kLines.Count; i++)
        {
            string strLineKey;
            string strOldValue;
            if (_splitConfigLine(kLines[i], out strLineKey, out strOldValue) && strLineKey == strKey)
            {
                //同一个 key 只保留第一行
                if (bFound)
                {
                    kLines.RemoveAt(i);
                    i--;
                    continue;
                }
                kLines[i] = strNewLine;
                bFound = true;
            }
        }
        if (!bFound)
        {
            kLines.Add(strNewLine);
        }

        SaveTxtAllConfig(strPath, kLines);
    }

    /// <summary>
    /// 读取所有非空行 (去掉首尾空白); 文件不存在返回空列表
    /// </summary>
    public static List<string> LoadTxtAllConfig(string strPath)
    {
        List<string> kLines = new List<string>();
        if (string.IsNullOrEmpty(strPath) || !File.Exists(strPath))
        {
            return kLines;
        }

        foreach (string strLine in File.ReadAllLines(strPath, Encoding.UTF8))
        {
            string strTrim = strLine.Trim();
            if (strTrim.Length > 0)
            {
                kLines.Add(strTrim);
            }
        }
        return kLines;
    }

    /// <summary>
    /// 写入所有行 (UTF-8 无 BOM), 目录不存在则创建
    /// </summary>
    public static void SaveTxtAllConfig(string strPath, List<string> kLines)
    {
        _createParentDir(strPath);
        File.WriteAllLines(strPath, kLines ?? new List<string>(), new UTF8Encoding(false));
    }

    //key=value 拆分 (在第一个 '=' 处), 去掉首尾空白
    private static bool _splitConfigLine(string strLine, out string strKey, out string strValue)
    {
        strKey = null;
        strValue = null;
        int iPos = strLine.IndexOf('=');
        if (iPos < 0)
        {
            return false;
        }
        strKey = strLine.Substring(0, iPos).Trim().TrimStart('\uFEFF');
        strValue = strLine.Substring(iPos + 1).Trim();
        return true;
    }
    #endregion

    #region 目录检查
    /// <summary>
    /// 目录是否可用作安装目录: 非空, 绝对路径, 无非法字符, 只含可打印 ASCII (游戏不支持中文等路径)
    /// </summary>
    public static bool CheckDirValid(string strDir)
    {
        if (string.IsNullOrEmpty(strDir) || strDir.Trim().Length <= 0)
        {
            return false;
        }
        if (strDir.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
        {
            return false;
        }
        foreach (char c in strDir)
        {
            if (c < 0x20 || c > 0x7E)
            {
                return false;
            }
        }
        try
        {
            Path.GetFullPath(strDir);
        }
        catch (Exception)
        {
            return false;
        }
        return true;
    }
    #endregion

    #region 事件
    /// <summary>
    /// 通知界面事件
    /// </summary>
    public static void NotifyEvent(LC_Event kEvent)
    {
        MainAPP.Instance.NotifyEvent(kEvent);
    }

    /// <summary>
    /// 弹出提示: 该类型的事件, 文本存在类型名之下
    /// </summary>
    public static void ShowNotifyDialog(string strText, enum_EventType eEventType)
    {
        LC_Event kEvent = new LC_Event();
        kEvent.m_eEventType = eEventType;
        kEvent.m_kVariableMap.SetString(eEventType.ToString(), strText);
        NotifyEvent(kEvent);
    }

    /// <summary>
    /// 标记信号量
    /// </summary>
    public static void MarkSemaphore(LC_SemaphoreManager.SemaphoreTag eTag)
    {
        LC_SemaphoreManager.Instance.MarkSemaphore(new LC_Semaphore(eTag));
    }
    #endregion

    #region 版本
    /// <summary>
    /// 比较点分版本号 (1.2.10 > 1.2.9, 缺少的段为 0): a&lt;b 返回 -1, 相等 0, a&gt;b 1
    /// </summary>
    public static int CompareVersion(string strVersionA, string strVersionB)
    {
        string[] kPartsA = (strVersionA ?? "").Trim().Split('.');
        string[] kPartsB = (strVersionB ?? "").Trim().Split('.');
        int iCount = Math.Max(kPartsA.Length, kPartsB.Length);
        for (int i = 0; i < iCount; i++)
        {
            string strA = i < kPartsA.Length ? kPartsA[i].Trim() : "0";
            string strB = i < kPartsB.Length ? kPartsB[i].Trim() : "0";
            if (strA.Length == 0) strA = "0";
            if (strB.Length == 0) strB = "0";

            long lA;
            long lB;
            int iRet;
            if (long.TryParse(strA, NumberStyles.None, CultureInfo.InvariantCulture, out lA) &&
                long.TryParse(strB, NumberStyles.None, CultureInfo.InvariantCulture, out lB))
            {
                iRet = lA.CompareTo(lB);
            }
            else
            {
                iRet = string.CompareOrdinal(strA, strB);
            }
            if (iRet != 0)
            {
                return iRet < 0 ? -1 : 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// 比较客户端版本 X.Y.Z_N: 相同返回 0, X.Y.Z 不同返回 1 (需要整包), 只有 N 不同返回 2 (补丁)
    /// </summary>
    public static int ComparePCVersion(string strLocalVersion, string strTargetVersion)
    {
        string strLocalMain;
        string strLocalPatch;
        string strTargetMain;
        string strTargetPatch;
        _splitPCVersion(strLocalVersion, out strLocalMain, out strLocalPatch);
        _splitPCVersion(strTargetVersion, out strTargetMain, out strTargetPatch);

        if (CompareVersion(strLocalMain, strTargetMain) != 0)
        {
            return 1;
        }
        if (CompareVersion(strLocalPatch, strTargetPatch) != 0)
        {
            return 2;
        }
        return 0;
    }

    //X.Y.Z_N 拆为 X.Y.Z 和 N (没有 _N 则 N 为 0)
    private static void _splitPCVersion(string strVersion, out string strMain, out string strPatch)
    {
        strVersion = (strVersion ?? "").Trim();
        int iPos = strVersion.LastIndexOf('_');
        if (iPos < 0)
        {
            strMain = strVersion;
            strPatch = "0";
            return;
        }
        strMain = strVersion.Substring(0, iPos);
        strPatch = strVersion.Substring(iPos + 1);
    }
    #endregion

    #region 文件列表
    /// <summary>
    /// 文件总大小
    /// </summary>
    public static long ComputeFileTotalSize(List<LC_LauncherLogic.FileDetail> kFileList)
    {
        long lTotal = 0;
        if (kFileList == null)
        {
            return lTotal;
        }
        foreach (LC_LauncherLogic.FileDetail kFileDetail in kFileList)
        {
            lTotal += kFileDetail.m_lFileSize;
        }
        return lTotal;
    }

    /// <summary>
    /// 远端列表分为一致的 (本地有同路径同名同MD5) 和有差异的 (其余); 两个列表先清空
    /// </summary>
    public static void ComputeFileDiffList(List<LC_LauncherLogic.FileDetail> kRemoteList, List<LC_LauncherLogic.FileDetail> kLocalList,
        ref List<LC_LauncherLogic.FileDetail> kDiffList, ref List<LC_LauncherLogic.FileDetail> kSameList)
    {
        if (kDiffList == null) kDiffList = new List<LC_LauncherLogic.FileDetail>();
        if (kSameList == null) kSameList = new List<LC_LauncherLogic.FileDetail>();
        kDiffList.Clear();
        kSameList.Clear();

        //本地: 路径+文件名 => MD5 (小写)
        Dictionary<string, HashSet<string>> kLocalMap = new Dictionary<string, HashSet<string>>();
        if (kLocalList != null)
        {
            foreach (LC_LauncherLogic.FileDetail kLocal in kLocalList)
            {
                string strKey = kLocal.m_kFilePath + kLocal.m_kFileName;
                HashSet<string> kMD5Set;
                if (!kLocalMap.TryGetValue(strKey, out kMD5Set))
                {
                    kMD5Set = new HashSet<string>();
                    kLocalMap[strKey] = kMD5Set;
                }
                kMD5Set.Add((kLocal.m_kMD5 ?? "").ToLowerInvariant());
            }
        }

        if (kRemoteList == null)
        {
            return;
        }
        foreach (LC_LauncherLogic.FileDetail kRemote in kRemoteList)
        {
            HashSet<string> kMD5Set;
            if (kLocalMap.TryGetValue(kRemote.m_kFilePath + kRemote.m_kFileName, out kMD5Set) &&
                kMD5Set.Contains((kRemote.m_kMD5 ?? "").ToLowerInvariant()))
            {
                kSameList.Add(kRemote);
            }
            else
            {
                kDiffList.Add(kRemote);
            }
        }
    }
    #endregion

    #region 目录
    /// <summary>
    /// 清空目录内容 (目录不存在则创建)
    /// </summary>
    public static void ClearDir(string strDir)
    {
        if (string.IsNullOrEmpty(strDir))
        {
            return;
        }
        if (Directory.Exists(strDir))
        {
            DirectoryInfo kDirInfo = new DirectoryInfo(strDir);
            foreach (FileInfo kFile in kDirInfo.GetFiles())
            {
                kFile.Attributes = FileAttributes.Normal;
                kFile.Delete();
            }
            foreach (DirectoryInfo kSubDir in kDirInfo.GetDirectories())
            {
                DeleteDirectory(kSubDir.FullName);
            }
        }
        Directory.CreateDirectory(strDir);
    }

    /// <summary>
    /// 删除目录及其所有内容 (只读/隐藏文件也删); 不存在则什么都不做
    /// </summary>
    public static void DeleteDirectory(string strDir)
    {
        if (string.IsNullOrEmpty(strDir) || !Directory.Exists(strDir))
        {
            return;
        }
        DirectoryInfo kDirInfo = new DirectoryInfo(strDir);
        foreach (FileInfo kFile in kDirInfo.GetFiles("*", SearchOption.AllDirectories))
        {
            kFile.Attributes = FileAttributes.Normal;
        }
        kDirInfo.Delete(true);
    }

    /// <summary>
    /// 递归取目录下所有文件, 追加到列表
    /// </summary>
    public static void GetAllFilesInDir(DirectoryInfo kDirInfo, ref List<FileInfo> kFileList)
    {
        if (kFileList == null) kFileList = new List<FileInfo>();
        if (kDirInfo == null || !kDirInfo.Exists)
        {
            return;
        }
        kFileList.AddRange(kDirInfo.GetFiles());
        foreach (DirectoryInfo kSubDir in kDirInfo.GetDirectories())
        {
            GetAllFilesInDir(kSubDir, ref kFileList);
        }
    }
    #endregion

    #region 格式化
    /// <summary>
    /// 文件大小: "512 B", "1.50 KB", "12.30 MB", "2.00 GB" (1024 进制, 两位小数)
    /// </summary>
    public static string FormatFileSize(long lSize)
    {
        if (lSize < 0)
        {
            return "-" + FormatFileSize(-lSize);
        }
        const double dKB = 1024.0;
        const double dMB = dKB * 1024.0;
        const double dGB = dMB * 1024.0;
        if (lSize < dKB)
        {
            return lSize.ToString(CultureInfo.InvariantCulture) + " B";
        }
        if (lSize < dMB)
        {
            return (lSize / dKB).ToString("0.00", CultureInfo.InvariantCulture) + " KB";
        }
        if (lSize < dGB)
        {
            return (lSize / dMB).ToString("0.00", CultureInfo.InvariantCulture) + " MB";
        }
        return (lSize / dGB).ToString("0.00", CultureInfo.InvariantCulture) + " GB";
    }

    /// <summary>
    /// 秒数转为 HH:MM:SS (小时可超过 24, 负数按 0)
    /// </summary>
    public static string FormatSecondsToHMS(int iSeconds)
    {
        if (iSeconds < 0) iSeconds = 0;
        int iHour = iSeconds / 3600;
        int iMinute = iSeconds % 3600 / 60;
        int iSecond = iSeconds % 60;
        return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}", iHour, iMinute, iSecond);
    }

    /// <summary>
    /// 路径中的 '\' 换为 '/'
    /// </summary>
    public static string FormatFilePath(string strPath)
    {
        return strPath == null ? null : strPath.Replace('\\', '/');
    }

    /// <summary>
    /// 路径的目录部分, 带末尾的分隔符 ("a/b/c.txt" => "a/b/", "c.txt" => "")
    /// </summary>
    public static string GetFilePath(string strPath)
    {
        if (string.IsNullOrEmpty(strPath))
        {
            return "";
        }
        int iPos = strPath.LastIndexOfAny(new char[] { '/', '\\' });
        return iPos < 0 ? "" : strPath.Substring(0, iPos + 1);
    }

    /// <summary>
    /// 路径的文件名部分 ("a/b/c.txt" => "c.txt")
    /// </summary>
    public static string GetFileName(string strPath)
    {
        if (string.IsNullOrEmpty(strPath))
        {
            return "";
        }
        int iPos = strPath.LastIndexOfAny(new char[] { '/', '\\' });
        return iPos < 0 ? strPath : strPath.Substring(iPos + 1);
    }

    /// <summary>
    /// Unix 时间戳 (秒) 转为本地时间
    /// </summary>
    public static DateTime TimeStampToDate(long lTimeStamp)
    {
        return DateTimeOffset.FromUnixTimeSeconds(lTimeStamp).LocalDateTime;
    }
    #endregion

    #region 其他
    /// <summary>
    /// 文件的 MD5, 小写十六进制
    /// </summary>
    public static string GetMD5HashFromFile(string strPath)
    {
        using (FileStream kStream = new FileStream(strPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        using (MD5 kMD5 = MD5.Create())
        {
            return _toHex(kMD5.ComputeHash(kStream));
        }
    }

    //字节转为小写十六进制
    private static string _toHex(byte[] kBytes)
    {
        StringBuilder kBuilder = new StringBuilder(kBytes.Length * 2);
        foreach (byte b in kBytes)
        {
            kBuilder.Append(b.ToString("x2"));
        }
        return kBuilder.ToString();
    }

    /// <summary>
    /// 显示/隐藏 (状态相同则不动)
    /// </summary>
    public static void SetActive(GameObject kGo, bool bActive)
    {
        if (kGo == null)
        {
            return;
        }
        if (kGo.activeSelf != bActive)
        {
            kGo.SetActive(bActive);
        }
    }

    /// <summary>
    /// 图片文件转为 Base64; 读取失败返回 ""
    /// </summary>
    public static string ConvertImageToBase64(string strPath)
    {
        try
        {
            return Convert.ToBase64String(File.ReadAllBytes(strPath));
        }
        catch (Exception e)
        {
            Debug.LogError("ConvertImageToBase64 failed: " + strPath + " " + e.Message);
            return "";
        }
    }

    private static void _createParentDir(string strPath)
    {
        string strDir = Path.GetDirectoryName(Path.GetFullPath(strPath));
        if (!string.IsNullOrEmpty(strDir) && !Directory.Exists(strDir))
        {
            Directory.CreateDirectory(strDir);
        }
    }
    #endregion
}
