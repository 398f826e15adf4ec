/*
 * Runs a desktop launcher as a stage machine. Init and ReCheck enter the prepare stage, Update
 * polls the active stage object every frame, and ComputeStageType picks the next stage from the
 * launcher version files, the configured game directory and the version info fetched by
 * RequestPCInfo. UI entry points such as Start_Game_Install, Start_Game_Update, GameRepair and
 * BeginLauncherUpdate switch stage only after checking the current stage and that no download is
 * running. The coroutines compare file lists, download the game as one zip or as SHA1-checked
 * sub-packages, and unzip it, all reporting through the shared LauncherLoadingInfo.
 */
using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MoonCommonLib;
using LitJson;


/// <summary>
/// Keeps all launcher state on one MonoBehaviour. The nested data classes at the end hold the
/// launcher version pair, download progress, file-list records, the server's version reply and the
/// remote display config.
/// </summary>
public class LC_LauncherLogic : MonoBehaviour
{
    public bool m_bStrictMode = false;                  //是否启用严格模式，若启用严格模式则进行文件完整性校验
    /// <summary>
    /// Refilled by _readCDNVersionInfo on every ComputeStageType call. A null current version is
    /// treated as needing a launcher update, both there and in CheckLauncherVersion.
    /// </summary>
    protected LauncherCDNInfo m_kCDNInfo = new LauncherCDNInfo();       //启动器CDN信息

    /// <summary>
    /// Progress record shared by whichever download or unzip coroutine is running.
    /// _checkCanDownLoad reads its state and refuses a second task while it is LOADING.
    /// </summary>
    protected LauncherLoadingInfo m_kLoadingInfo = new LauncherLoadingInfo();       //下载进度信息
    protected LauncherConfigInfo m_kConfigInfo = new LauncherConfigInfo();          //启动器默认配置
    /// <summary>
    /// Overwritten field by field by RequestPCInfo(bool) on each successful reply. DownloadGameZip,
    /// UnzipGame and _checkGameNeedUpdate read the url, size, hash, status and sub-package list
    /// from it.
    /// </summary>
    protected PCVersionInfo m_kPCVersionInfo = new PCVersionInfo();          //版本对比信息

    /// <summary>
    /// Cleared at the start of ComputeFileDiff_Launcher and refilled by
    /// UT_Helper.ComputeFileDiffList. Only the Same list is written back into the installed
    /// launcher file list.
    /// </summary>
    public List<FileDetail> m_kFileDetailList_Launcher_Diff = new List<FileDetail>();
    public List<FileDetail> m_kFileDetailList_Launcher_Same = new List<FileDetail>();

    /// <summary>
    /// Game counterparts of the launcher lists, cleared and refilled by ComputeFileDiff_Game. The
    /// Same list is written back only when a local game file list already exists.
    /// </summary>
    public List<FileDetail> m_kFileDetailList_Game_Diff = new List<FileDetail>();
    public List<FileDetail> m_kFileDetailList_Game_Same = new List<FileDetail>();

    protected enum_Launcher_StageType m_eCurrentStageType = enum_Launcher_StageType.ST_PREPARE;         //当前启动器运行阶段
    /// <summary>
    /// Set from Time.realtimeSinceStartup in _setStageType only. ChangeStageType switches stage
    /// without touching it.
    /// </summary>
    protected float m_fCurrentStageStartTime = 0.0f;    //进入当前阶段的时间

    /// <summary>
    /// Each stage object is created once and reused. _setStageType calls its Start when the
    /// matching stage is entered, and Update calls its Stop once it reports a result.
    /// </summary>
    protected LC_LauncherStage_Prepare m_kStage_Prepare = new LC_LauncherStage_Prepare();       //当前正处于的功能阶段
    protected LC_LauncherStage_GameInstall m_kStage_GameInstall = new LC_LauncherStage_GameInstall();       //当前正处于的功能阶段
    protected LC_LauncherStage_GameUpdate m_kStage_GameUpdate = new LC_LauncherStage_GameUpdate();       //当前正处于的功能阶段
    protected LC_LauncherStage_GameRepair m_kStage_GameRepair = new LC_LauncherStage_GameRepair();       //当前正处于的功能阶段
    protected LC_LauncherStage_LauncherUpdate m_kStage_LauncherUpdate = new LC_LauncherStage_LauncherUpdate();       //当前正处于的功能阶段

    public enum_Launcher_StageType CurrentStageType { get { return m_eCurrentStageType; } }   //当前启动器运行阶段
    public LauncherCDNInfo CDNInfo { get { return m_kCDNInfo; } }                       //启动器CDN信息

    public LauncherLoadingInfo LoadingInfo { get { return m_kLoadingInfo; } }   //下载进度信息
    public LauncherConfigInfo ConfigInfo { get { return m_kConfigInfo; } }      //启动器默认配置
    public PCVersionInfo PCInfo { get { return m_kPCVersionInfo; } }          //版本对比信息

    /// <summary>
    /// Both values run from 0 up to at most 0.9 while list lines are parsed, and are set to 1.0
    /// only after the local list has been saved. A caller polling them can therefore treat 1.0 as
    /// completion of the whole coroutine.
    /// </summary>
    public float ComputeFileDiffProgress_Launcher { set; get; }        //文件对比进度 [0-1]
    public float ComputeFileDiffProgress_Game { set; get; }        //文件对比进度 [0-1]

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        //加载各类常用路径
        LC_LauncherFileHelper.Init();

        //初始化数据中心
        LC_Localization.Instance.Init();
        ThinkingStatistics.Init();
        
        //检查安装目录
        if (!UT_Helper.CheckDirValid(LC_LauncherFileHelper.GetDirPath(LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER)))
        {
            // An unusable launcher directory stops Init before the prepare stage is started. The
            // stage type keeps its initial ST_PREPARE value, but m_kStage_Prepare.Start is never
            // called, so Update has no finished prepare result to advance on.
            LC_Event kEvent = new LC_Event();
            kEvent.m_eEventType = enum_EventType.ET_FATAL_ERROR;
            kEvent.m_kVariableMap.SetString(enum_EventType.ET_FATAL_ERROR.ToString(), LC_Localization.Instance.Lang("Install_Path_Illegal"));
            UT_Helper.NotifyEvent(kEvent);
            return;
        }

        //重置启动器状态
        _setStageType(enum_Launcher_StageType.ST_PREPARE, true);
    }

    /// <summary>
    /// 重新检查
    /// </summary>
    public void ReCheck()
    {
        // Forcing the change restarts the prepare stage object even when the launcher already sits
        // in ST_PREPARE.
        _setStageType(enum_Launcher_StageType.ST_PREPARE, true);
    }

    /// <summary>
    /// 自检启动器下文件完整性
    /// </summary>
    /// <returns></returns>
    public bool CheckSum_Launcher()
    {
        // Checks only that each listed file exists and has the recorded byte size; the MD5 column
        // is not compared. The first missing or mismatched file is logged and ends the check with
        // false. An empty list returns true.
        List<string> kFileLines = UT_Helper.LoadTxtAllConfig(LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER, LC_LauncherFileHelper.FileType.FT_FILELIST));
        string strLauncherDir = LC_LauncherFileHelper.GetDirPath(LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER);

        // One record is reused for every line, which is possible because Decode resets all fields
        // before parsing.
        FileDetail kFileDetail = new FileDetail();
        foreach (string strLine in kFileLines)
        {
            kFileDetail.Decode(strLine);
            long lFileSize = kFileDetail.m_lFileSize;
            // The full path is launcher directory + "/" + recorded sub-path + name, so list
            // entries are taken as relative to the launcher folder.
            string strFilePath = strLauncherDir + "/" + kFileDetail.m_kFilePath + kFileDetail.m_kFileName;

            FileInfo kFileInfo = new FileInfo(strFilePath);
            if (!kFileInfo.Exists ||
                lFileSize != kFileInfo.Length)
            {
                UnityEngine.Debug.LogError(LC_Localization.Instance.Lang("Local_File_Not_Verified") + strFilePath);
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 自检游戏文件完整性
    /// </summary>
    /// <returns></returns>
    public bool CheckSum_Game()
    {
        // Same size-only check as CheckSum_Launcher, run against the game directory and the game's
        // own file list.
        List<string> kFileLines = UT_Helper.LoadTxtAllConfig(LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_GAME, LC_LauncherFileHelper.FileType.FT_FILELIST));
        string strDir = LC_LauncherFileHelper.GetDirPath(LC_LauncherFileHelper.DirType.DT_LOCAL_GAME);

        FileDetail kFileDetail = new FileDetail();
        foreach (string strLine in kFileLines)
        {
            kFileDetail.Decode(strLine);
            long lFileSize = kFileDetail.m_lFileSize;
            string strFilePath = strDir + "/" + kFileDetail.m_kFilePath + kFileDetail.m_kFileName;

            FileInfo kFileInfo = new FileInfo(strFilePath);
            if (!kFileInfo.Exists ||
                lFileSize != kFileInfo.Length)
            {
                UnityEngine.Debug.LogError(LC_Localization.Instance.Lang("Local_File_Not_Verified") + strFilePath);
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 比较启动器下文件，重新搜索一遍
    /// </summary>
    /// <returns></returns>
    public IEnumerator ComputeFileDiff_Launcher(bool bRecomputeMD5)
    {
        // Compares the freshly fetched launcher list in the temp folder with the installed list.
        // The local side keeps only entries whose file is still on disk, optionally with the MD5
        // recomputed from the file itself.
        ComputeFileDiffProgress_Launcher = 0;

        m_kFileDetailList_Launcher_Diff.Clear();
        m_kFileDetailList_Launcher_Same.Clear();

        string kFilePath_Remote = LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_TEMP_LAUNCHER, LC_LauncherFileHelper.FileType.FT_FILELIST);
        string kFilePath_Local = LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER, LC_LauncherFileHelper.FileType.FT_FILELIST);

        List<string> kFileLines_Remote = UT_Helper.LoadTxtAllConfig(kFilePath_Remote);
        List<string> kFileLines_Local = UT_Helper.LoadTxtAllConfig(kFilePath_Local);

        List<FileDetail> kFileList_Remote = new List<FileDetail>();

        // The total counts lines from both lists. For example, 20 remote and 30 local lines give
        // 50, so after the 10th entry progress is 10 / 50 * 0.9 = 0.18.
        int iTotalFileCount = kFileLines_Remote.Count + kFileLines_Local.Count;
        int iProcessFileCount = 0;

        foreach (string strLine in kFileLines_Remote)
        {
            FileDetail kFileDetail = new FileDetail();
            kFileDetail.Decode(strLine);
            kFileList_Remote.Add(kFileDetail);

            iProcessFileCount++;
            // Progress is published and one frame yielded every 10 entries, which spreads long
            // lists over several frames instead of stalling one.
            if(iProcessFileCount % 10 == 0)
            {
                ComputeFileDiffProgress_Launcher = (float)iProcessFileCount / (float)iTotalFileCount * 0.9f;
                yield return null;
            }

        }

        List<FileDetail> kFileList_Local = new List<FileDetail>();
        string strLauncherDir = LC_LauncherFileHelper.GetDirPath(LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER);
        foreach (string strLine in kFileLines_Local)
        {
            FileDetail kFileDetail = new FileDetail();
            kFileDetail.Decode(strLine);
            string strPath = strLauncherDir + "/" + kFileDetail.m_kFilePath + kFileDetail.m_kFileName;

            // Files missing from disk are skipped without being counted, so they are left out of
            // the local list passed to the comparison, and progress can stay below 0.9 until the
            // final 1.0.
            if (File.Exists(strPath))
            {
                if (bRecomputeMD5)
                {
                    // The MD5 task is pumped in a tight loop within the same frame, so hashing
                    // each file blocks until that hash is done.
                    UT_MD5Task kMD5Task = new UT_MD5Task(strPath);
                    while (!kMD5Task.IsComplete)
                    {
                        kMD5Task.Update();
                    }
                    kFileDetail.m_kMD5 = kMD5Task.m_kStrMD5;
                }
                kFileList_Local.Add(kFileDetail);

                iProcessFileCount++;
                if (iProcessFileCount % 10 == 0)
                {
                    ComputeFileDiffProgress_Launcher = (float)iProcessFileCount / (float)iTotalFileCount * 0.9f;
                    yield return null;
                }
            }
        }

        //把文件list分为一致的和有差异的
        UT_Helper.ComputeFileDiffList(kFileList_Remote, kFileList_Local, ref m_kFileDetailList_Launcher_Diff, ref m_kFileDetailList_Launcher_Same);

        // Rewriting the installed list with only the matching entries means differing files are no
        // longer recorded locally. A later diff run will therefore not see them on the local side
        // until something writes them back.
        List<string> kSaveList = new List<string>();
        foreach (FileDetail kFileDetail in m_kFileDetailList_Launcher_Same)
        {
            kSaveList.Add(kFileDetail.Encode());
        }

        //保存分别后的list
        UT_Helper.SaveTxtAllConfig(kFilePath_Local, kSaveList);

        ComputeFileDiffProgress_Launcher = 1.0f;
    }

    /// <summary>
    /// 比较游戏文件，用原有的filelist跟远端的filelist比较
    /// </summary>
    /// <returns></returns>
    public IEnumerator ComputeFileDiff_Game(bool bRecomputeMD5)
    {
        // Same flow as the launcher diff, but it yields every 100 entries and hashes with
        // UT_Helper.GetMD5HashFromFile directly instead of a pumped task.
        ComputeFileDiffProgress_Game = 0;

        m_kFileDetailList_Game_Diff.Clear();
        m_kFileDetailList_Game_Same.Clear();

        string kFilePath_Remote = LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_TEMP_GAME, LC_LauncherFileHelper.FileType.FT_FILELIST);
        string kFilePath_Local = LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_GAME, LC_LauncherFileHelper.FileType.FT_FILELIST);

        List<string> kFileLines_Remote = UT_Helper.LoadTxtAllConfig(kFilePath_Remote);
        List<string> kFileLines_Local = UT_Helper.LoadTxtAllConfig(kFilePath_Local);


        // For example, 150 remote and 250 local lines give a total of 400. After the 100th entry,
        // progress is 100 / 400 * 0.9 = 0.225.
        int iTotalFileCount = kFileLines_Remote.Count + kFileLines_Local.Count;
        int iProcessFileCount = 0;

        List<FileDetail> kFileList_Remote = new List<FileDetail>();
        foreach (string strLine in kFileLines_Remote)
        {
            FileDetail kFileDetail = new FileDetail();
            kFileDetail.Decode(strLine);
            kFileList_Remote.Add(kFileDetail);

            iProcessFileCount++;
            if(iProcessFileCount % 100 == 0)
            {
                ComputeFileDiffProgress_Game = (float)iProcessFileCount / (float)iTotalFileCount * 0.9f;
                yield return null;
            }
        }

        List<FileDetail> kFileList_Local = new List<FileDetail>();
        string strDir = LC_LauncherFileHelper.GetDirPath(LC_LauncherFileHelper.DirType.DT_LOCAL_GAME);
        foreach (string strLine in kFileLines_Local)
        {
            FileDetail kFileDetail = new FileDetail();
            kFileDetail.Decode(strLine);
            string strPath = strDir + "/" + kFileDetail.m_kFilePath + kFileDetail.m_kFileName;

            if (File.Exists(strPath))
            {
                if (bRecomputeMD5)
                {
                    kFileDetail.m_kMD5 = UT_Helper.GetMD5HashFromFile(strPath);
                }
                kFileList_Local.Add(kFileDetail);

                iProcessFileCount++;
                if (iProcessFileCount % 100 == 0)
                {
                    ComputeFileDiffProgress_Game = (float)iProcessFileCount / (float)iTotalFileCount * 0.9f;
                    yield return null;
                }
            }
        }

        //把文件list分为一致的和有差异的
        UT_Helper.ComputeFileDiffList(kFileList_Remote, kFileList_Local, ref m_kFileDetailList_Game_Diff, ref m_kFileDetailList_Game_Same);

        //因为文件已经被使用了 得重新走统改流程，更改总是失败，暂时采用强制覆盖的方法
        //而且一分钟的差距大于逐个比对的时间差应该没什么关系
        if (File.Exists(kFilePath_Local))
        {
            // The list is rewritten only if it already exists, so a fresh install without a local
            // list does not get one created here.
            List<string> kSaveList = new List<string>();
            foreach (FileDetail kFileDetail in m_kFileDetailList_Game_Same)
            {
                kSaveList.Add(kFileDetail.Encode());
            }

            UT_Helper.SaveTxtAllConfig(kFilePath_Local, kSaveList);
        }
        
        ComputeFileDiffProgress_Game = 1.0f;
    }

    /// <summary>
    /// 使用zip下载
    /// </summary>
    /// <returns></returns>
    public IEnumerator DownloadGameZip(bool isUpdate)
    {

        // The loading total is the full reported package size in both download modes. Sub-package
        // progress is therefore measured against the whole, not against each package.
        LoadingInfo.Begin(PCInfo.fileSize);
        LoadingInfo.m_kTipMsg = LC_Localization.Instance.Lang("Authenticating_Resource") + ": temp.zip";
        yield return null;

        // A temp.zip of the right size and SHA1 skips all downloading. This holds in sub-package
        // mode as well, because this check runs before the mode is chosen.
        if (!_checkNeedDownload())
        {
            LoadingInfo.LoadingUpdate(PCInfo.fileSize, PCInfo.fileSize, LC_Localization.Instance.Lang("Authenticating_Resource") + ": temp.zip");
            yield return null;
            LoadingInfo.End("");
            yield break;
        }

        // hotupdate muti packages
        if (PCInfo.subFiles != null && PCInfo.subFiles.Count > 0) {
            // finishedSize accumulates packages that are already valid or just finished, so the
            // bar continues across packages. For example, with packages of 300 and 200 bytes where
            // the first is already valid, the second is reported from 300 upward.
            long finishedSize = 0;
            for (int i = 0; i < PCInfo.subFiles.Count; i++) {
                // A package already in the temp folder with matching size and SHA1 is counted as
                // done without downloading, which lets an interrupted run resume from the first
                // missing package.
                if (!_checkNeedDownloadPkg(i)) {
                    finishedSize += PCInfo.subFiles[i].size;
                    LoadingInfo.LoadingUpdate(finishedSize, finishedSize, LC_Localization.Instance.Lang("Authenticating_Resource") + ": " + PCInfo.subFiles[i].name);
                    yield return null;
                    continue;
                }
                UT_HttpDownloadTask kDownloadTask = new UT_HttpDownloadTask();
                string strLocalZipPath_PkgTemp = LC_LauncherFileHelper.GetDirPath(LC_LauncherFileHelper.DirType.DT_LOCAL_TEMP_GAME) + PCInfo.subFiles[i].name;
                kDownloadTask.DownloaderStart(PCInfo.subFiles[i].url, strLocalZipPath_PkgTemp);

                while (!kDownloadTask.Finished)
                {
                    string kTip = LC_Localization.Instance.Lang("Download_Required_Resources") + ": " +
                    UT_Helper.FormatFileSize(finishedSize + kDownloadTask.NowSize) + "/" +
                    UT_Helper.FormatFileSize(PCInfo.fileSize);
                    LoadingInfo.LoadingUpdate(finishedSize + kDownloadTask.NowSize, finishedSize + kDownloadTask.NowSize, kTip);
                    yield return null;
                }
                // The actually downloaded byte count, not the size declared in the reply, is added
                // once a package finishes.
                finishedSize += kDownloadTask.NowSize;

                kDownloadTask.Stop();
                yield return null;
                // A failed download or a hash mismatch ends the whole coroutine in the ERROR
                // state, and later packages are not attempted.
                if (kDownloadTask.DownloadResult != enum_HttpDownload_Result.SUCCESS)
                {
                    LoadingInfo.LoadingError(LC_Localization.Instance.Lang("Download_Failed"));
                    UT_Helper.ShowNotifyDialog(LC_Localization.Instance.Lang("Download_Failed") + ",ErrorCode=" + kDownloadTask.DownloadResult.ToString(), enum_EventType.ET_DEFAULT_ERROR);
                    yield break;
                }
                if (!HashUtil.GetSHA1(strLocalZipPath_PkgTemp).Equals(PCInfo.subFiles[i].hash)) {
                    LoadingInfo.LoadingError(LC_Localization.Instance.Lang("Download_Failed"));
                    UT_Helper.ShowNotifyDialog(LC_Localization.Instance.Lang("Download_Failed") + ", " + PCInfo.subFiles[i].name + " hash error!", enum_EventType.ET_DEFAULT_ERROR);
                    // The file is deleted so that _checkNeedDownloadPkg fails on the next run and
                    // the package is fetched again.
                    File.Delete(strLocalZipPath_PkgTemp);
                    yield break;
                }
            }
            // Sub-package mode finishes here, without the finish tracking event that the
            // single-zip path sends.
            LoadingInfo.End("");
            yield break;
        }

        string strLocalZipPath = LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_TEMP_GAME, LC_LauncherFileHelper.FileType.FT_RO_ZIP);
        UT_HttpDownloadTask kDownloadTask_ = new UT_HttpDownloadTask();
        kDownloadTask_.DownloaderStart(PCInfo.url, strLocalZipPath);
        // curProgress holds the previous frame's value, so each threshold event fires once, on the
        // frame that crosses it. Going from 9.5 to 10.2 sends the 10 event; a jump from 5 to 35
        // sends both the 10 and 30 events in one frame.
        double curProgress = 0;
        while (!kDownloadTask_.Finished)
        {
            string kTip = LC_Localization.Instance.Lang("Download_Required_Resources") + ": " +
                UT_Helper.FormatFileSize(kDownloadTask_.NowSize) + "/" +
                UT_Helper.FormatFileSize(PCInfo.fileSize);
            LoadingInfo.LoadingUpdate(kDownloadTask_.NowSize, kDownloadTask_.NowSize, kTip);

            // isUpdate only chooses which family of tracking events is sent; the download itself
            // is identical for install and update.
            if (!isUpdate)
            {
                if(kDownloadTask_.Progress >= 10 && curProgress < 10)
                {
                    ThinkingStatistics.TrackEvent("ta_launcher_download_10percentage");
                }

                if(kDownloadTask_.Progress >= 30 && curProgress < 30)
                {
                    ThinkingStatistics.TrackEvent("ta_launcher_download_30percentage");
                }

                if(kDownloadTask_.Progress >= 60 && curProgress < 60)
                {
                    ThinkingStatistics.TrackEvent("ta_launcher_download_60percentage");
                }
            }
            else
            {
                if (kDownloadTask_.Progress >= 10 && curProgress < 10)
                {
                    ThinkingStatistics.TrackEvent("ta_launcher_update_10percentage");
                }

                if (kDownloadTask_.Progress >= 30 && curProgress < 30)
                {
                    ThinkingStatistics.TrackEvent("ta_launcher_update_30percentage");
                }

                if (kDownloadTask_.Progress >= 60 && curProgress < 60)
                {
                    ThinkingStatistics.TrackEvent("ta_launcher_update_60percentage");
                }
            }
            curProgress = kDownloadTask_.Progress;

            yield return null;
        }
        kDownloadTask_.Stop();

        // On failure the error dialog is shown and the coroutine ends without End, leaving
        // LoadingInfo in the ERROR state for the calling stage to observe.
        if (kDownloadTask_.DownloadResult != enum_HttpDownload_Result.SUCCESS)
        {
            LoadingInfo.LoadingError(LC_Localization.Instance.Lang("Download_Failed"));
            UT_Helper.ShowNotifyDialog(LC_Localization.Instance.Lang("Download_Failed") + ",ErrorCode=" + kDownloadTask_.DownloadResult.ToString(), enum_EventType.ET_DEFAULT_ERROR);
            yield break;
        }

        if (!isUpdate)
        {
            ThinkingStatistics.TrackEvent("ta_launcher_download_finish");
        }
        else
        {
            ThinkingStatistics.TrackEvent("ta_launcher_update_finish");
        }

        LoadingInfo.End("");
    }

    /// <summary>
    /// 解压
    /// </summary>
    /// <returns></returns>
    public IEnumerator UnzipGame(bool isObtPackage = false)
    {
        ThinkingStatistics.TrackEvent("ta_launcher_unzip_start");

        //为了规避管理员权限导致2进程冲突的问题，改copy文件夹的方法
        if (PCInfo.subFiles != null && PCInfo.subFiles.Count > 0) {
            // In sub-package mode, copyb.bat from the updater folder runs first. WaitForExit
            // blocks this frame until the batch file ends.
            string strLocalInsPath2 = LC_LauncherFileHelper.GetDirPath(LC_LauncherFileHelper.DirType.DT_LOCAL_UPDATER);

            Process copybProc = new Process();
            copybProc.StartInfo.WorkingDirectory = strLocalInsPath2;
            copybProc.StartInfo.FileName = strLocalInsPath2 + "/copyb.bat";
            copybProc.StartInfo.UseShellExecute = true;
            copybProc.StartInfo.RedirectStandardInput = false;
            copybProc.StartInfo.RedirectStandardOutput = false;
            copybProc.StartInfo.CreateNoWindow = false;     //不创建新窗口
            copybProc.Start();
            copybProc.WaitForExit();
        }

        // The loading total is 1.2 times the package size, so extraction alone does not fill the
        // bar. For example, a 1,000,000,000-byte package gives 1,200,000,000, and the 50 percent
        // event fires once NowSize passes 600,000,000.
        long totalSize = (long)(PCInfo.fileSize * 1.2f);
        LoadingInfo.Begin(totalSize);
        // This must come after Begin, because Begin goes through ReUse, which sets m_bShowSpeed
        // back to true.
        LoadingInfo.ShowSpeed(false);
        // A running game process is killed before files are overwritten. _checkGameRunning stops
        // after the first live process it finds.
        _checkGameRunning(true);
        string strGameInstallDir = LC_LauncherFileHelper.GetDirPath(LC_LauncherFileHelper.DirType.DT_LOCAL_GAME);
        // OBT packages are extracted into the temp game folder and moved into place afterwards by
        // movefile.bat. Other packages extract straight into the install directory.
        string strGameExtractDir = isObtPackage ? LC_LauncherFileHelper.GetDirPath(LC_LauncherFileHelper.DirType.DT_LOCAL_TEMP_GAME) : strGameInstallDir;
        string strLocalZipPath = LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_TEMP_GAME, LC_LauncherFileHelper.FileType.FT_RO_ZIP);
        UT_UnzipTask kUnzipTask = new UT_UnzipTask(strGameExtractDir, strLocalZipPath);
        kUnzipTask.Start();
        double curProgress = 0;
        while (!kUnzipTask.Finished)
        {
            string kTip = LC_Localization.Instance.Lang("Unzipping") + ": " +
                UT_Helper.FormatFileSize(kUnzipTask.NowSize) + "/" +
                UT_Helper.FormatFileSize(PCInfo.fileSize);
            LoadingInfo.LoadingUpdate(kUnzipTask.NowSize, kUnzipTask.NowSize, kTip);

            if((double)kUnzipTask.NowSize / totalSize > 0.5 && curProgress < 0.5)
            {
                ThinkingStatistics.TrackEvent("ta_launcher_unzip_50percentage");
            }
            curProgress = (double)kUnzipTask.NowSize / totalSize;
            yield return null;
        }

        kUnzipTask.Stop();

        // On failure the zip is kept and the coroutine ends in the ERROR state, so a retry can
        // extract again without downloading.
        if (kUnzipTask.UnzipResult != ZipHelper.ZipResult.Success)
        {
            LoadingInfo.LoadingError("Unzip_Failed");
            UT_Helper.ShowNotifyDialog(LC_Localization.Instance.Lang("Unzip_Failed"), enum_EventType.ET_DEFAULT_ERROR);
            ThinkingStatistics.TrackEvent("ta_launcher_unzip_failed");
            yield break;
        }

        if (isObtPackage) {
            string strLocalInsPath = LC_LauncherFileHelper.GetDirPath(LC_LauncherFileHelper.DirType.DT_LOCAL_UPDATER);

            Process mvProc = new Process();
            mvProc.StartInfo.WorkingDirectory = strLocalInsPath;
            mvProc.StartInfo.FileName = strLocalInsPath + "/movefile.bat";
            mvProc.StartInfo.UseShellExecute = true;
            mvProc.StartInfo.RedirectStandardInput = false;
            mvProc.StartInfo.RedirectStandardOutput = false;
            mvProc.StartInfo.CreateNoWindow = false;     //不创建新窗口
            mvProc.Start();
            mvProc.WaitForExit();
        }

        // The zip is deleted only after a successful extraction, and after the move when the
        // package is OBT.
        File.Delete(strLocalZipPath);

        ThinkingStatistics.TrackEvent("ta_launcher_unzip_finish");
        LoadingInfo.m_kTipMsg = LC_Localization.Instance.Lang("Unzip_Finished");
        LoadingInfo.End("Unzip_Finished");
    }

    /// <summary>
    /// 新客户端的更新检查
    /// </summary>
    public bool RequestPCInfo()
    {
        // The first request sends the placeholder version 0.0.0_0. If comparing the local version
        // with the returned target gives 1, that answer is kept; otherwise a second request with
        // the real local version overwrites it. A failed first request returns false without
        // trying the second.
        if (!RequestPCInfo(true)) return false;

        if(UT_Helper.ComparePCVersion(m_kPCVersionInfo.localVersion,m_kPCVersionInfo.targetVersion) == 1)
        {
            return true;
        }

        return RequestPCInfo(false);
    }

    /// <summary>
    /// 最新版本检查，向gf申请文件
    /// </summary>
    public bool RequestPCInfo(bool bigVersionCheck)
    {
        // Domain, channel and environment come from the launcher config file and are concatenated
        // into the query as they are, e.g. domain + "pc-version/check?channel_code=" + channel +
        // "&version=0.0.0_0&env=" + env.
        string fileUrl = LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER, LC_LauncherFileHelper.FileType.FT_CONFIG);
        string apiDomain = UT_Helper.LoadTxtConfig(fileUrl, "PCUpdateApiDomain");
        string path = "pc-version/check";
        string channel = UT_Helper.LoadTxtConfig(fileUrl, "Channel");

        // master package check big version, statis package check small version
        string version = bigVersionCheck ? "0.0.0_0" : PCInfo.localVersion;
        string env = UT_Helper.LoadTxtConfig(fileUrl, "Env");

        StringBuilder strUrl = new StringBuilder(apiDomain + path);
        strUrl.Append("?channel_code=" + channel + "&version=" + version + "&env=" + env);
        string strRecvData;
        // A transport failure, or a reply without a data member, returns false and leaves the
        // previous version info as it was.
        if (HttpTask.Create(strUrl.ToString()).GetResponse(out strRecvData) != NET_ERROR.SUCCESS)
        {
            return false;
        }
        JsonData kJsonRoot = JsonMapper.ToObject(strRecvData);
        if (!kJsonRoot.Keys.Contains("data"))
            return false;
        kJsonRoot = kJsonRoot["data"];

        // int.Parse and Int64.Parse throw on non-numeric text, so a malformed status or file_size
        // ends the call with an exception rather than false.
        m_kPCVersionInfo.status = int.Parse(kJsonRoot["status"].ToString());
        m_kPCVersionInfo.targetVersion = kJsonRoot["last_version"].ToString();
        m_kPCVersionInfo.url = kJsonRoot["url"].ToString();
        m_kPCVersionInfo.fileSize = Int64.Parse(kJsonRoot["file_size"].ToString());
        m_kPCVersionInfo.fileHash = kJsonRoot["file_hash"].ToString();

        // hotupdate muti packages
        m_kPCVersionInfo.subFiles = new List<PCVersionInfo.SubFileInfo>();
        if (kJsonRoot.Keys.Contains("list") && kJsonRoot["list"] != null) {
            JsonData tmpFiles = kJsonRoot["list"];
            for (int i = 0; i < tmpFiles.Count; i++) {
                PCVersionInfo.SubFileInfo subFile = new PCVersionInfo.SubFileInfo();
                subFile.url = tmpFiles[i]["url"].ToString();
                subFile.size = Int64.Parse(tmpFiles[i]["file_size"].ToString());
                subFile.hash = tmpFiles[i]["file_hash"].ToString();
                subFile.name = tmpFiles[i]["file_name"].ToString();
                m_kPCVersionInfo.subFiles.Add(subFile);
            }
        }
        return true;
    }

    /// <summary>
    /// 最新配置检查
    /// </summary>
    public void RequestConfig()
    {
        string fileUrl = LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER, LC_LauncherFileHelper.FileType.FT_CONFIG);
        string apiDomain = UT_Helper.LoadTxtConfig(fileUrl, "ApiDomain");
        string path = UT_Helper.LoadTxtConfig(fileUrl, "Config");
        string strUrl = apiDomain + path;

        // The response code is ignored. An empty body returns early and keeps the previous config
        // values.
        string strRecvData = "";
        HttpTask.Create(strUrl).GetResponse(out strRecvData);

        if (strRecvData.Length <= 0)
        {
            return;
        }

        JsonData kJsonRoot = JsonMapper.ToObject(strRecvData);
        if (!kJsonRoot.Keys.Contains("data"))
        {
            return;
        }

        // The flags are true only for the exact string "1"; any other value, including "true",
        // yields false.
        m_kConfigInfo.isShowLiveBtn = kJsonRoot["data"]["show_button"].ToString() == "1";
        m_kConfigInfo.isLive = kJsonRoot["data"]["is_live"].ToString() == "1";
        m_kConfigInfo.url_Live = kJsonRoot["data"]["live_url"].ToString();
        m_kConfigInfo.url_Bg = kJsonRoot["data"]["background_url"].ToString(); //news image url
        m_kConfigInfo.url_HighLight = kJsonRoot["data"]["version_highlight_url"].ToString(); //patch img and web url
    }

    /// <summary>
    /// Fetches the config synchronously, then advances the texture download iterator one step per
    /// frame, with the main page's SetBgTexture as the receiver. The optional callback runs once
    /// the iterator ends.
    /// </summary>
    public IEnumerator RequestConfigAndBg(System.Action callback = null) {
        RequestConfig();
        var kIter_DownTexture = HttpTask.DownTexture(ConfigInfo.url_Bg, MainAPP.Instance.m_kUISys_Launcher.m_kPage_Main.SetBgTexture);
        while (kIter_DownTexture.MoveNext())
        {
            yield return null;
        }
        callback?.Invoke();
    }

    /// <summary>
    /// 清理无效的补丁更新文件
    /// </summary>
    public void ClearInvalidHotUpdate()
    {
        // Deletes every file under the hot-update folder that is not listed in the freshly fetched
        // game file list in the temp folder. A missing folder means there is nothing to clean.
        string strHotUpdateDir = LC_LauncherFileHelper.GetDirPath(LC_LauncherFileHelper.DirType.DT_LOCAL_GAME_HOTUPDATE);
        if (!Directory.Exists(strHotUpdateDir))
        {
            return;
        }

        DirectoryInfo kDirctoryInfo_HotUpdate = new DirectoryInfo(strHotUpdateDir);
        List<FileInfo> kFileInfoList = new List<FileInfo>();
        UT_Helper.GetAllFilesInDir(kDirctoryInfo_HotUpdate, ref kFileInfoList);

        List<string> kValidFileLines = UT_Helper.LoadTxtAllConfig(LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_TEMP_GAME, LC_LauncherFileHelper.FileType.FT_FILELIST));
        Dictionary<string, FileDetail> kValidFileMap = new Dictionary<string, FileDetail>();
        foreach (string strLine in kValidFileLines)
        {
            FileDetail kFileDetail = new FileDetail();
            kFileDetail.Decode(strLine);
            // Keys are sub-path + file name. A later duplicate line overwrites the earlier record
            // under the same key.
            kValidFileMap[kFileDetail.m_kFilePath + kFileDetail.m_kFileName] = kFileDetail;
        }

        string strDir = LC_LauncherFileHelper.GetDirPath(LC_LauncherFileHelper.DirType.DT_LOCAL_GAME);
        foreach (FileInfo kFileInfo in kFileInfoList)
        {
            // Backslashes become slashes and the game directory text is removed, so a file matches
            // only if the directory string uses forward slashes. For example, D:/G/ROO_PC/ +
            // hot/a.dat becomes hot/a.dat and is kept if listed.
            string strPath = kFileInfo.FullName.Replace("\\", "/").Replace(strDir, "");
            if (!kValidFileMap.ContainsKey(strPath))
            {
                kFileInfo.Delete();
            }
        }
    }

    /// <summary>
    /// 设置游戏安装目录
    /// </summary>
    /// <param name="kPath"></param>
    public void SetDirPath_Game(string kPath)
    {
        // Allowed only while waiting for an install. Choosing the current directory again does
        // nothing, and the path must already exist, because no directory is created at this point.
        if (!_checkStageType(enum_Launcher_StageType.ST_GAME_NEED_INSTALL)) return;
        if (kPath.Equals(LC_LauncherFileHelper.GetDirPath(LC_LauncherFileHelper.DirType.DT_LOCAL_GAME))) return;
        if (!_checkGameInstallDirPath(kPath, false)) return;

        // A path that does not contain ROO_PC gets that subfolder appended, e.g. D:\Games becomes
        // D:\Games\ROO_PC\.
        if (!kPath.Contains("ROO_PC"))
            kPath += "\\ROO_PC\\";

        if (!UT_Helper.CheckDirValid(kPath))
        {
            LC_Event kEvent = new LC_Event();
            kEvent.m_eEventType = enum_EventType.ET_DEFAULT_ERROR;
            kEvent.m_kVariableMap.SetString(enum_EventType.ET_DEFAULT_ERROR.ToString(), LC_Localization.Instance.Lang("Install_Path_Illegal"));
            UT_Helper.NotifyEvent(kEvent);
            return;
        }

        LC_LauncherFileHelper.SetDirPath(LC_LauncherFileHelper.DirType.DT_LOCAL_GAME, kPath);
        // The stage stays the same; marking the semaphore lets listeners refresh for the new
        // directory.
        UT_Helper.MarkSemaphore(LC_SemaphoreManager.SemaphoreTag.ST_LAUNCHER_STAGE_TYPE);
    }

    /// <summary>
    /// 开始下载游戏客户端
    /// </summary>
    public void Start_Game_Install()
    {
        // The click is tracked before any check, so refused clicks are counted as well.
        ThinkingStatistics.TrackEvent("ta_launcher_click_download");
        if (!_checkStageType(enum_Launcher_StageType.ST_GAME_NEED_INSTALL)) return;
        if (!_checkCanDownLoad()) return;

        string kGameDirPath = LC_LauncherFileHelper.GetDirPath(LC_LauncherFileHelper.DirType.DT_LOCAL_GAME);
        // Here the directory is created if missing, then validated, then checked for free space.
        // Any failure returns with the stage still at ST_GAME_NEED_INSTALL.
        if (!_checkGameInstallDirPath(kGameDirPath, true)) return;
        if (!UT_Helper.CheckDirValid(kGameDirPath))
        {
            UT_Helper.ShowNotifyDialog(LC_Localization.Instance.Lang("Install_Path_Illegal"), enum_EventType.ET_DEFAULT_ERROR);
            return;
        }

        if (!_checkGameInstallSpace()) return;

        // The change need not be forced, because the stage was just confirmed to be
        // ST_GAME_NEED_INSTALL.
        _setStageType(enum_Launcher_StageType.ST_GAME_INSTALLING, false);
    }

    /// <summary>
    /// 开始更新游戏客户端
    /// </summary>
    public void Start_Game_Update()
    {
        ThinkingStatistics.TrackEvent("ta_launcher_click_update");
        if (!_checkStageType(enum_Launcher_StageType.ST_GAME_NEED_UPDATE)) return;
        if (!_checkCanDownLoad()) return;

        // A running game blocks the update with a dialog; unlike UnzipGame, the process is not
        // killed here.
        if (_checkGameRunning(false))
        {
            UT_Helper.ShowNotifyDialog(LC_Localization.Instance.Lang("Game_In_Running"), enum_EventType.ET_DEFAULT_ERROR); return;
        }

        _setStageType(enum_Launcher_StageType.ST_GAME_UPDATING, false);
    }

    /// <summary>
    /// 再次确认游戏是否需要更新
    /// </summary>
    public void CheckGameVersionAndStart()
    {
        // The refresh result is ignored. If the request fails, the version info from an earlier
        // reply decides whether an update is needed.
        MainAPP.Instance.m_kLauncherLogic.RequestPCInfo();
        // _checkGameNeedUpdate consumes a positive status, so a server-forced update is reported
        // only once per fetched reply.
        if (_checkGameNeedUpdate())
        {
            _setStageType(enum_Launcher_StageType.ST_GAME_NEED_UPDATE, true);
            return;
        }

        _startGame();
    }

    /// <summary>
    /// 拷贝gclID到client
    /// </summary>
    public void CopygclIDFileToGame()
    {
        // Copies only when the game folder, the source file and the ro_Data/StreamingAssets folder
        // all exist. The target is deleted first because File.Copy without overwrite throws when
        // the target exists.
        string strGameDir = LC_LauncherFileHelper.GetDirPath(LC_LauncherFileHelper.DirType.DT_LOCAL_GAME);
        if (!Directory.Exists(strGameDir)) return;

        string strGclIDPathFrom = LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER, LC_LauncherFileHelper.FileType.FT_GCLID);
        // The game directory is concatenated without a separator, so it must already end with one.
        string strGclIDPathTo = strGameDir + "ro_Data/StreamingAssets/" + "gclid.txt";
        if (!File.Exists(strGclIDPathFrom)) return;

        if (!Directory.Exists(UT_Helper.GetFilePath(strGclIDPathTo)))
            return;

        if (File.Exists(strGclIDPathTo))
            File.Delete(strGclIDPathTo);
        File.Copy(strGclIDPathFrom, strGclIDPathTo);
    }

    /// <summary>
    /// 启动器版本检查
    /// </summary>
    public void CheckLauncherVersion()
    {
        // Unlike ComputeStageType, this does not reread the version files, and it leaves the stage
        // unchanged when the launcher is current.
        if (m_kCDNInfo.m_kCurrent_LauncherVersion == null)
        {
            _setStageType(enum_Launcher_StageType.ST_LAUNCHER_NEED_UPDATE, true);
            return;
        }

        if (UT_Helper.CompareVersion(m_kCDNInfo.m_kCurrent_LauncherVersion, m_kCDNInfo.m_kTarget_LauncherVersion) < 0)
        {
            _setStageType(enum_Launcher_StageType.ST_LAUNCHER_NEED_UPDATE, true);
            return;
        }
    }

    /// <summary>
    /// 开始启动器的更新
    /// </summary>
    public void BeginLauncherUpdate()
    {
        if (!_checkStageType(enum_Launcher_StageType.ST_LAUNCHER_NEED_UPDATE)) return;
        if (!_checkCanDownLoad()) return;

        _setStageType(enum_Launcher_StageType.ST_LAUNCHER_UPDATING, true);
    }

    /// <summary>
    /// 完成启动器更新
    /// </summary>
    public void EndLauncherUpdate()
    {
        // The target version is written into the installed version file before the updater runs,
        // so the next launch reads the new version.
        string strTargetVersionPath = LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_TEMP_LAUNCHER, LC_LauncherFileHelper.FileType.FT_VERSION);
        string strVersionPath = LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER, LC_LauncherFileHelper.FileType.FT_VERSION);

        string strTargetVersion = UT_Helper.LoadTxtConfig(strTargetVersionPath, "Version");
        UT_Helper.SaveTxtConfig(strVersionPath, "Version", strTargetVersion);


        string strLocalInsPath = LC_LauncherFileHelper.GetDirPath(LC_LauncherFileHelper.DirType.DT_LOCAL_UPDATER);

        Process mvProc = new Process();
        mvProc.StartInfo.WorkingDirectory = strLocalInsPath;
        mvProc.StartInfo.FileName = strLocalInsPath + "/updater.bat";
        mvProc.StartInfo.UseShellExecute = true;
        mvProc.StartInfo.RedirectStandardInput = false;
        mvProc.StartInfo.RedirectStandardOutput = false;
        mvProc.StartInfo.CreateNoWindow = false;     //不创建新窗口
        // updater.bat is started without waiting, and the launcher quits right after.
        mvProc.Start();

        MainAPP.QuitApp();
    }

    /// <summary>
    /// 修复
    /// </summary>
    public void GameRepair()
    {
        // Only the download-in-progress check applies, with no stage precondition, so a repair can
        // start from any stage.
        if (!_checkCanDownLoad()) return;

        _setStageType(enum_Launcher_StageType.ST_GAME_REPAIR, true);
    }

    /// <summary>
    /// 删除资源
    /// </summary>
    public void ClearGameFiles()
    {
        // Deletes the whole game directory, refreshes the server version info, then forces
        // ST_GAME_NEED_INSTALL directly rather than recomputing the stage.
        UT_Helper.DeleteDirectory(LC_LauncherFileHelper.GetDirPath(LC_LauncherFileHelper.DirType.DT_LOCAL_GAME));
        RequestPCInfo();
        UT_Helper.ShowNotifyDialog(LC_Localization.Instance.Lang("Game_Deleted"), enum_EventType.ET_DEFAULT_ERROR);
        _setStageType(enum_Launcher_StageType.ST_GAME_NEED_INSTALL, true);
    }

    /// <summary>
    /// 重新计算状态机
    /// </summary>
    public void ComputeStageType()
    {
        // The checks run in priority order: a missing or older launcher version first, then a
        // missing or empty game directory, then a pending game update; otherwise the stage is
        // normal. Each branch forces the change, so its event or stage start runs again.
        _readCDNVersionInfo();

        if (m_kCDNInfo.m_kCurrent_LauncherVersion == null)
        {
            _setStageType(enum_Launcher_StageType.ST_LAUNCHER_NEED_UPDATE, true);
            return;
        }

        if (UT_Helper.CompareVersion(m_kCDNInfo.m_kCurrent_LauncherVersion, m_kCDNInfo.m_kTarget_LauncherVersion) < 0)
        {
            _setStageType(enum_Launcher_StageType.ST_LAUNCHER_NEED_UPDATE, true);
            return;
        }

        if (_checkGameNeedInstall())
        {
            _setStageType(enum_Launcher_StageType.ST_GAME_NEED_INSTALL, true);
            return;
        }

        if (_checkGameNeedUpdate())
        {
            _setStageType(enum_Launcher_StageType.ST_GAME_NEED_UPDATE, true);
            return;
        }

        _setStageType(enum_Launcher_StageType.ST_GAME_NORMAL, true);
        return;
    }

    /// <summary>
    /// 切换程序状态
    /// </summary>
    /// <param name="eStageType"></param>
    /// <param name="bForce"></param>
    public void ChangeStageType(enum_Launcher_StageType eStageType, bool bForce = false)
    {
        // This only stores the stage and marks the semaphore. Unlike _setStageType, it starts no
        // stage object, sends no stage event and leaves the stage start time unchanged.
        if (eStageType == m_eCurrentStageType && !bForce) return;

        m_eCurrentStageType = eStageType;
        UT_Helper.MarkSemaphore(LC_SemaphoreManager.SemaphoreTag.ST_LAUNCHER_STAGE_TYPE);
    }

    /// <summary>
    /// 设置启动器状态
    /// </summary>
    /// <param name="eStageType"></param>
    /// <param name="bForce"></param>
    protected void _setStageType(enum_Launcher_StageType eStageType, bool bForce)
    {
        if (!bForce && m_eCurrentStageType == eStageType) return;

        UnityEngine.Debug.Log("Stage =>" + eStageType.ToString());

        m_eCurrentStageType = eStageType;
        // The start time and semaphore are updated before any stage object is started below.
        m_fCurrentStageStartTime = Time.realtimeSinceStartup;
        UT_Helper.MarkSemaphore(LC_SemaphoreManager.SemaphoreTag.ST_LAUNCHER_STAGE_TYPE);

        // Stages without a case here, such as ST_GAME_NORMAL and ST_GAME_NEED_INSTALL, only update
        // the type and semaphore. ST_GAME_NEED_UPDATE, ST_LAUNCHER_NEED_UPDATE and
        // ST_LAUNCHER_WAIT_RESTART send an event instead of starting a stage object.
        switch (eStageType)
        {
            case enum_Launcher_StageType.ST_PREPARE:
                {
                    m_kStage_Prepare.Start();
                }
                break;
            case enum_Launcher_StageType.ST_GAME_INSTALLING:
                {
                    m_kStage_GameInstall.Start();
                }
                break;
            case enum_Launcher_StageType.ST_GAME_NEED_UPDATE:
                {
                    LC_Event kEvent = new LC_Event();
                    kEvent.m_eEventType = enum_EventType.ET_GAME_NEED_UPDATE;
                    UT_Helper.NotifyEvent(kEvent);
                }
                break;
            case enum_Launcher_StageType.ST_GAME_UPDATING:
                {
                    m_kStage_GameUpdate.Start();
                }
                break;
            case enum_Launcher_StageType.ST_GAME_REPAIR:
                {
                    m_kStage_GameRepair.Start();
                }
                break;
            case enum_Launcher_StageType.ST_LAUNCHER_NEED_UPDATE:
                {
                    LC_Event kEvent = new LC_Event();
                    kEvent.m_eEventType = enum_EventType.ET_LAUNCHER_NEED_UPDATE;
                    UT_Helper.NotifyEvent(kEvent);
                }
                break;
            case enum_Launcher_StageType.ST_LAUNCHER_UPDATING:
                {
                    m_kStage_LauncherUpdate.Start();
                }
                break;
            case enum_Launcher_StageType.ST_LAUNCHER_WAIT_RESTART:
                {
                    LC_Event kEvent = new LC_Event();
                    kEvent.m_eEventType = enum_EventType.ET_LAUNCHER_WAIT_FINISH_UPDATE;
                    UT_Helper.NotifyEvent(kEvent);
                }
                break;
        }
    }

    /// <summary>
    /// 检查当前状态是否为指定状态
    /// </summary>
    /// <param name="eStageType"></param>
    /// <returns></returns>
    protected bool _checkStageType(enum_Launcher_StageType eStageType)
    {
        if(m_eCurrentStageType != eStageType)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 检查当前是否正下载中
    /// </summary>
    /// <returns></returns>
    protected bool _checkCanDownLoad()
    {
        bool bRet = true;
        // Only a LOADING state blocks; NONE, FINISH and ERROR all allow a new task. A refusal also
        // shows the task-already-exists dialog, so callers just return.
        if (bRet && m_kLoadingInfo.m_eState == LoadingState.LOADING) bRet = false;

        if (!bRet)
        {
            UT_Helper.ShowNotifyDialog(LC_Localization.Instance.Lang("Download_Task_Already_Exist"), enum_EventType.ET_DEFAULT_ERROR);
        }

        return bRet;
    }

    /// <summary>
    /// 检查是否需要下载完整游戏
    /// </summary>
    /// <returns></returns>
    protected bool _checkNeedDownload()
    {
        // Returns true when temp.zip is absent, differs in length from the reported size, or has a
        // different SHA1. The hash is computed only once the length already matches.
        string strLocalZipPath = LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_TEMP_GAME, LC_LauncherFileHelper.FileType.FT_RO_ZIP);
        if (!File.Exists(strLocalZipPath))
            return true;

        FileInfo fileInfo = new FileInfo(strLocalZipPath);
        if (fileInfo.Length != PCInfo.fileSize)
            return true;

        return !HashUtil.GetSHA1(strLocalZipPath).Equals(PCInfo.fileHash);
    }

    /// <summary>
    /// 检查子包，退出后可断点续传
    /// </summary>
    protected bool _checkNeedDownloadPkg(int index)
    {
        // Same three tests per sub-package, for a file named after the package in the temp game
        // folder.
        string path = LC_LauncherFileHelper.GetDirPath(LC_LauncherFileHelper.DirType.DT_LOCAL_TEMP_GAME) + PCInfo.subFiles[index].name;
        if (!File.Exists(path))
            return true;

        FileInfo fileInfo = new FileInfo(path);
        if (fileInfo.Length != PCInfo.subFiles[index].size)
            return true;

        return !HashUtil.GetSHA1(path).Equals(PCInfo.subFiles[index].hash);
    }

    /// <summary>
    /// 检查游戏是否需要全新安装
    /// </summary>
    /// <returns></returns>
    protected bool _checkGameNeedInstall()
    {
        // Reads the game directory from the player settings file, not from LC_LauncherFileHelper.
        // An empty value, a missing folder, or a folder with no files and no subfolders all count
        // as not installed.
        string kGameDirPath = UT_Helper.LoadTxtConfig(LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER, LC_LauncherFileHelper.FileType.FT_PLAYERSETTING), "GameDir");
        if (string.IsNullOrEmpty(kGameDirPath))
            return true;

        if (!Directory.Exists(kGameDirPath))
            return true;

        if (Directory.GetDirectories(kGameDirPath).Length == 0 && Directory.GetFiles(kGameDirPath).Length == 0)
            return true;

        return false;
    }

    /// <summary>
    /// 检查游戏是否需要更新
    /// </summary>
    /// <returns></returns>
    protected bool _checkGameNeedUpdate()
    {
        // A positive server status forces an update and is reset to -1, so only the first check
        // after each fetch sees it. Otherwise a non-empty target with any non-zero comparison
        // result counts as needing an update.
        if (PCInfo.status > 0)
        {
            PCInfo.status = -1;
            return true;
        }
        if (!string.IsNullOrEmpty(PCInfo.targetVersion) &&
            UT_Helper.ComparePCVersion(m_kPCVersionInfo.localVersion, m_kPCVersionInfo.targetVersion) != 0)
            return true;

        return false;
    }

    /// <summary>
    /// 检查游戏是否已经启动了
    /// </summary>
    /// <returns></returns>
    protected bool _checkGameRunning(bool forceClose = false)
    {
        // Looks up processes named ro. The first one still alive makes the method return true,
        // after killing it when forceClose is set; other matching processes are not examined in
        // that call.
        Process[] kArr = Process.GetProcessesByName("ro");
        foreach (Process kProcess in kArr)
        {   
            kProcess.Refresh();
            if (!kProcess.HasExited)
            {
                if (forceClose)
                {
                    kProcess.Kill();
                }
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 检查指定的路径对游戏而言安装的路径是否合法
    /// </summary>
    /// <param name="kDirPath"></param>
    /// <returns></returns>
    protected bool _checkGameInstallDirPath(string kDirPath, bool bCreateDir)
    {
        // An empty path fails, and with bCreateDir a missing directory is created first. Any
        // failure sends ET_GAME_INSTALL_DIR_ERROR, so callers only need to return.
        bool bRet = true;

        //valid
        if (bRet && kDirPath.Length <= 0) bRet = false;
        if (bRet)
        {
            if (bCreateDir && !Directory.Exists(kDirPath))
            {
                Directory.CreateDirectory(kDirPath);
            }
            if (!Directory.Exists(kDirPath))
            {
                bRet = false;
            }
        }

        if (!bRet)
        {
            UT_Helper.NotifyEvent(new LC_Event() { m_eEventType = enum_EventType.ET_GAME_INSTALL_DIR_ERROR });
        }

        return bRet;
    }

    /// <summary>
    /// 检查安装目录空间是否足够
    /// </summary>
    /// <returns></returns>
    protected bool _checkGameInstallSpace()
    {
        // The required amount is fixed at 10 and compared with the figure UT_WinDLL reports for
        // the drive.
        float fNeedSize = 10;   //单位GB

        string strGameDir = LC_LauncherFileHelper.GetDirPath(LC_LauncherFileHelper.DirType.DT_LOCAL_GAME);

        // The volume is the text before the first colon, e.g. D:/Games/ROO_PC/ gives D. Anything
        // but a single letter fails, yet free space is still queried and reported in the event.
        string strVolume = strGameDir.Substring(0, strGameDir.IndexOf(':'));

        //valid
        bool bRet = true;
        if (bRet && strVolume.Length != 1) bRet = false;

        float fFreeSpace = UT_WinDLL.GetHardDiskFreeSpace(strVolume);

        if (bRet && fFreeSpace < fNeedSize) bRet = false;


        if (!bRet)
        {
            LC_Event kEvent = new LC_Event();
            kEvent.m_eEventType = enum_EventType.ET_GAME_INSTALL_NO_SPACE;
            kEvent.m_kVariableMap.SetString("Volume", strVolume);
            kEvent.m_kVariableMap.SetFloat("FreeSpace", fFreeSpace);
            kEvent.m_kVariableMap.SetFloat("NeedSpace", fNeedSize);
            UT_Helper.NotifyEvent(kEvent);
        }

        return bRet;
    }

    /// <summary>
    /// 启动游戏
    /// </summary>
    protected void _startGame()
    {
        ThinkingStatistics.TrackEvent("ta_launcher_start_game");
        string kConfigPath = LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER, LC_LauncherFileHelper.FileType.FT_PLAYERSETTING);

        //启动后缩小到托盘
        bool bMinimizeToTrayOnGameStart = false;
        // Both settings are integers, and any value above 0 turns them on. A null setting leaves
        // them off; a non-numeric one makes int.Parse throw.
        string strMinimizeToTrayOnGameStart = UT_Helper.LoadTxtConfig(kConfigPath, "Config_MinimizeToTrayOnGameStart");
        if (strMinimizeToTrayOnGameStart != null)
            bMinimizeToTrayOnGameStart = int.Parse(strMinimizeToTrayOnGameStart) > 0;

        if (bMinimizeToTrayOnGameStart)
            UT_WinDLL.MinimizeToTray();

        // The gclid file is copied before the executable check, so it is refreshed even when the
        // launch then fails.
        CopygclIDFileToGame();

        string strGameDir = LC_LauncherFileHelper.GetDirPath(LC_LauncherFileHelper.DirType.DT_LOCAL_GAME);
        string strGamePath = strGameDir + "ro.exe";

        //游戏不存在
        if (!File.Exists(strGamePath))
        {
            LC_Event kEvent = new LC_Event();
            kEvent.m_eEventType = enum_EventType.ET_DEFAULT_ERROR;
            kEvent.m_kVariableMap.SetString(enum_EventType.ET_DEFAULT_ERROR.ToString(), LC_Localization.Instance.Lang("Game_Start_Error"));
            UT_Helper.NotifyEvent(kEvent);
            return;
        }

        Process proc = new Process();
        proc.StartInfo.WorkingDirectory = strGameDir;
        proc.StartInfo.FileName = strGamePath;

        //以管理员权限启动
        proc.StartInfo.Verb = "RunAs";
        // The RunAs verb takes effect only with shell execution, which is why UseShellExecute is
        // true.
        proc.StartInfo.UseShellExecute = true;
        proc.StartInfo.RedirectStandardInput = false;
        proc.StartInfo.RedirectStandardOutput = false;
        proc.StartInfo.CreateNoWindow = false;     //不创建新窗口

        proc.Start();

        //是否需要自动退出
        bool bExitWhenStartGame = false;
        string strExitWhenStartGame = UT_Helper.LoadTxtConfig(kConfigPath, "Config_ExitWhenStartGame");
        if (strExitWhenStartGame != null)
            bExitWhenStartGame = int.Parse(strExitWhenStartGame) > 0;

        // The exit setting is read only after Start, so the launcher quits only once the game
        // process has been launched.
        if (bExitWhenStartGame)
        {
            MainAPP.QuitApp();
        }
    }

    /// <summary>
    /// 读取当前启动器支持的最高版本（不包括游戏）以及记录到文件中的当前启动器的版本
    /// </summary>
    protected void _readCDNVersionInfo()
    {
        // Both versions are nulled first, so values from an earlier read never survive. The target
        // comes from the temp launcher folder and the current version from the installed launcher
        // folder.
        m_kCDNInfo.ReUse();

        string CDN_VersionPath = LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_TEMP_LAUNCHER, LC_LauncherFileHelper.FileType.FT_VERSION);
        string Local_VersionPath = LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER, LC_LauncherFileHelper.FileType.FT_VERSION);

        m_kCDNInfo.m_kTarget_LauncherVersion = UT_Helper.LoadTxtConfig(CDN_VersionPath, "Version");
        m_kCDNInfo.m_kCurrent_LauncherVersion = UT_Helper.LoadTxtConfig(Local_VersionPath, "Version");
    }

    /// <summary>
    /// 每帧刷新
    /// </summary>
    protected void Update()
    {
        // Polls the current stage's object once per frame. Prepare advances only on SR_SUCCESS.
        // Install, update and repair advance on any non-default result, refreshing the version
        // info before recomputing the stage. Launcher update goes to wait-restart on success and
        // recomputes on error.
        switch (m_eCurrentStageType)
        {
            case enum_Launcher_StageType.ST_PREPARE:
                {
                    if (m_kStage_Prepare.Result == LC_LauncherStageBase.StageResult.SR_SUCCESS)
                    {
                        m_kStage_Prepare.Stop();

                        ComputeStageType();
                    }
                }
                break;
            case enum_Launcher_StageType.ST_GAME_INSTALLING:
                {
                    if (m_kStage_GameInstall.Result != default(LC_LauncherStageBase.StageResult))
                    {
                        m_kStage_GameInstall.Stop();
                        RequestPCInfo();
                        ComputeStageType();
                    }
                }
                break;
            case enum_Launcher_StageType.ST_GAME_UPDATING:
                {
                    if (m_kStage_GameUpdate.Result != default(LC_LauncherStageBase.StageResult))
                    {
                        m_kStage_GameUpdate.Stop();
                        RequestPCInfo();
                        ComputeStageType();
                    }
                }
                break;
            case enum_Launcher_StageType.ST_GAME_REPAIR:
                {
                    if (m_kStage_GameRepair.Result != default(LC_LauncherStageBase.StageResult))
                    {
                        m_kStage_GameRepair.Stop();
                        RequestPCInfo();
                        ComputeStageType();
                    }
                }
                break;
            case enum_Launcher_StageType.ST_LAUNCHER_UPDATING:
                {
                    switch (m_kStage_LauncherUpdate.Result)
                    {
                        case LC_LauncherStageBase.StageResult.SR_SUCCESS:
                            {
                                m_kStage_LauncherUpdate.Stop();
                                _setStageType(enum_Launcher_StageType.ST_LAUNCHER_WAIT_RESTART, true);
                            }
                            break;
                        case LC_LauncherStageBase.StageResult.SR_ERROR:
                            {
                                m_kStage_LauncherUpdate.Stop();
                                ComputeStageType();
                            }
                            break;
                        default:
                            break;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 启动器CDN版本信息
    /// </summary>
    public class LauncherCDNInfo
    {
        public string m_kCurrent_LauncherVersion;       //当前启动器版本
        public string m_kTarget_LauncherVersion;        //目标启动器版本

        /// <summary>
        /// Resets both versions to null; ComputeStageType treats a still-null current version as
        /// needing a launcher update.
        /// </summary>
        public void ReUse()
        {
            m_kCurrent_LauncherVersion = null;
            m_kTarget_LauncherVersion = null;
        }
    }

    /// <summary>
    /// 下载进度信息
    /// </summary>
    public class LauncherLoadingInfo
    {
        public float m_fProcess;
        public long m_lSpeed;
        /// <summary>
        /// Whole seconds left, estimated from the current speed window.
        /// </summary>
        public int m_fRemainingTime;
        public LoadingState m_eState;
        public string m_kTipMsg;
        public string m_kErrorMsg;
        public long m_lFinishSize;
        /// <summary>
        /// Byte count at the start of the current speed window, which lasts about two seconds, not
        /// at the previous frame.
        /// </summary>
        public long m_lastFrameSize;
        public long m_lNeedSize;
        protected float m_fStartTime;
        public bool m_bShowSpeed;

        public void ReUse()
        {
            m_fProcess = 0f;
            m_lFinishSize = 0;
            m_lastFrameSize = 0;
            m_lNeedSize = 0;
            m_lSpeed = 0;
            m_fRemainingTime = 0;
            m_eState = LoadingState.NONE;
            m_kTipMsg = "";
            m_kErrorMsg = "";
            m_bShowSpeed = true;
        }

        public void Begin(long lNeedSize)
        {
            // Begin goes through ReUse, so messages, speed and the show-speed flag all start fresh
            // for every task.
            ReUse();
            m_eState = LoadingState.LOADING;
            m_lNeedSize = lNeedSize;
            m_fStartTime = Time.time;
        }

        public void End(string kTipMsg = "")
        {
            // Sets progress to 1 without touching the byte counts, so a caller can show completion
            // even when the last update reported less.
            m_eState = LoadingState.FINISH;
            m_fProcess = 1f;
            m_kTipMsg = kTipMsg;
        }

        public void LoadingUpdate(long lFinishSize, long lRealDownloadSize, string kTipMsg = "")
        {
            m_lFinishSize = lFinishSize;
            // Progress is a plain ratio. With m_lNeedSize at 0, the float division yields infinity
            // or NaN.
            m_fProcess = (float)m_lFinishSize / (float)m_lNeedSize;
            float fDeltaTime = Time.time - m_fStartTime;
            // Speed covers the current window. For example, started at 0 s, at 1.5 s with
            // 3,000,000 bytes and a window base of 0, speed is 2,000,000 per second; with
            // 10,000,000 needed, the remaining time is 7,000,000 / 2,000,000 = 3 seconds.
            m_lSpeed = (long)((lRealDownloadSize - m_lastFrameSize) / fDeltaTime);
            if (m_lSpeed > 0)
            {
                m_fRemainingTime = (int)((m_lNeedSize - m_lFinishSize) / m_lSpeed);
            }
            m_kTipMsg = kTipMsg;
            // After more than two seconds, the window restarts from the current byte count, so
            // speed follows recent throughput rather than the whole-task average.
            if (fDeltaTime > 2f)
            {
                m_lastFrameSize = lRealDownloadSize;
                m_fStartTime = Time.time;
            }
        }

        public void ShowSpeed(bool show)
        {
            m_bShowSpeed = show;
        }

        public void LoadingError(string kErrorMsg = "")
        {
            m_eState = LoadingState.ERROR;
            m_kErrorMsg = kErrorMsg;
        }
    }

    /// <summary>
    /// 文件清单中的一条记录
    /// </summary>
    public class FileDetail
    {
        public string m_kFilePath;
        public string m_kFileName;
        public string m_kMD5;
        public long m_lFileSize;

        public void ReUse()
        {
            m_kFilePath = "";
            m_kFileName = "";
            m_kMD5 = "";
            m_lFileSize = 0;
        }

        /// <summary>
        /// Produces path+name=md5=size, the same three-field form that Decode reads.
        /// </summary>
        public string Encode()
        {
            return m_kFilePath + m_kFileName + "=" + m_kMD5 + "=" + m_lFileSize.ToString();
        }

        public void Decode(string kValue)
        {
            ReUse();
            // A line must split into exactly three parts on '=', so any extra '=' rejects it. A
            // rejected line is logged and leaves the record with empty strings and size 0.
            string[] kParts = kValue.Split('=');
            if (kParts.Length != 3)
            {
                UnityEngine.Debug.LogError("FileDetail format error " + kValue);
                return;
            }
            m_kFilePath = UT_Helper.GetFilePath(kParts[0]);
            m_kFileName = UT_Helper.GetFileName(kParts[0]);
            m_kMD5 = kParts[1];
            // long.Parse throws on a non-numeric size field instead of leaving the record empty.
            m_lFileSize = long.Parse(kParts[2]);
        }
    }

    /// <summary>
    /// 版本对比信息
    /// </summary>
    public class PCVersionInfo
    {
        /// <summary>
        /// A positive value marks an update the server requires; _checkGameNeedUpdate resets it to
        /// -1 once it has been seen.
        /// </summary>
        public int status;
        public string targetVersion;
        public string url;
        public List<SubFileInfo> subFiles;
        public long fileSize;
        public string fileHash;

        public string localVersion
        {
            get
            {
                // Read from the game's version file on every access, so it follows file changes
                // without a refresh.
                string strVersion = UT_Helper.LoadTxtConfig(LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_GAME, LC_LauncherFileHelper.FileType.FT_VERSION), "Version");
                if (string.IsNullOrEmpty(strVersion))
                {
                    return "0.0.0_0";
                }
                if (strVersion.Split('.').Length > 3)
                {
                    string[] kParts = strVersion.Split('.');
                    strVersion = kParts[0] + "." + kParts[1] + "." + kParts[2] + "_0";
                }
                return strVersion;
            }
        }

        public class SubFileInfo
        {
            public string url;
            public string name;
            public long size;
            public string hash;
        }
    }

    /// <summary>
    /// 启动器默认配置
    /// </summary>
    public class LauncherConfigInfo
    {
        /// <summary>
        /// Filled by RequestConfig. The flags stay false and the URLs null until a reply with a
        /// data member arrives.
        /// </summary>
        public bool isShowLiveBtn;
        public bool isLive;
        public string url_Live;
        public string url_Bg;
        public string url_HighLight;
    }
}
