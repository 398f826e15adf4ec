using System.Collections;
using System.Collections.Generic;
using System.IO;

public class LC_LauncherStage_LauncherUpdate : LC_LauncherStageBase
{
    public override void Start()
    {
        base.Stop();
        base.Start();

        m_kCoroutine = MainAPP.Instance.m_kLauncherLogic.StartCoroutine(_asyncLauncherUpdate());
    }

    public override void Stop()
    {
        MainAPP.Instance.m_kLauncherLogic.StopCoroutine(m_kCoroutine);
    }

    protected IEnumerator _asyncLauncherUpdate()
    {
        if (LC_LauncherFileHelper.CDNUrl == null || LC_LauncherFileHelper.CDNUrl.Length <= 0)
        {
            m_eStageResult = StageResult.SR_ERROR;
            LC_Event onError = new LC_Event();
            onError.m_eEventType = enum_EventType.ET_FATAL_ERROR;
            onError.m_kVariableMap.SetString(enum_EventType.ET_FATAL_ERROR.ToString(), LC_Localization.Instance.Lang("Cannot_Get_CDN"));
            UT_Helper.NotifyEvent(onError);
            yield break;
        }

        string kDirPath_Launcher_Remote = LC_LauncherFileHelper.GetDirPath(LC_LauncherFileHelper.DirType.DT_REMOTE_LAUNCHER);

        LC_LauncherLogic kLauncherLogic = MainAPP.Instance.m_kLauncherLogic;
        LC_LauncherLogic.LauncherLoadingInfo kDownloadingInfo = kLauncherLogic.LoadingInfo;
        kDownloadingInfo.Begin(0);
        IEnumerator kIter_Diff_Launcher = kLauncherLogic.ComputeFileDiff_Launcher(true);
        kDownloadingInfo.m_kTipMsg = LC_Localization.Instance.Lang("Authenticating_Resource");
        while (kIter_Diff_Launcher.MoveNext())
        {
            kDownloadingInfo.m_fProcess = kLauncherLogic.ComputeFileDiffProgress_Launcher;
            yield return null;
        }
        List<LC_LauncherLogic.FileDetail> kFDL_Diff = kLauncherLogic.m_kFileDetailList_Launcher_Diff;
        List<LC_LauncherLogic.FileDetail> kFDL_Same = kLauncherLogic.m_kFileDetailList_Launcher_Same;

        string kUpdaterDirPath = LC_LauncherFileHelper.GetDirPath(LC_LauncherFileHelper.DirType.DT_LOCAL_UPDATER);
        string kInstallDirPath = kUpdaterDirPath + "cache/";

        long lFinishDownloadSize = UT_Helper.ComputeFileTotalSize(kFDL_Same);
        long lTotalFileSize = lFinishDownloadSize + UT_Helper.ComputeFileTotalSize(kFDL_Diff);
        long lRealDownloadSize = 0;

        UT_Helper.ClearDir(kInstallDirPath);

        kDownloadingInfo.Begin(lTotalFileSize);

        List<LC_LauncherLogic.FileDetail> kDownloadedFileList = new List<LC_LauncherLogic.FileDetail>();
        foreach (LC_LauncherLogic.FileDetail kFileDetail in kFDL_Diff)
        {

            string kFileRemotePath = kDirPath_Launcher_Remote + kFileDetail.m_kFilePath + kFileDetail.m_kFileName;
            string kFileLocalCachePath = kInstallDirPath + kFileDetail.m_kFilePath + kFileDetail.m_kFileName;
            if (!IsPathInsideDir(kInstallDirPath, kFileLocalCachePath))
            {
                kDownloadingInfo.LoadingError();
                LC_Event onPathError = new LC_Event();
                onPathError.m_eEventType = enum_EventType.ET_FATAL_ERROR;
                onPathError.m_kVariableMap.SetString(enum_EventType.ET_FATAL_ERROR.ToString(), LC_Localization.Instance.Lang("Cannot_Download_Without_Internet") + kFileDetail.m_kFileName + LC_Localization.Instance.Lang("Close_And_Retry"));
                UT_Helper.NotifyEvent(onPathError);
                kDownloadingInfo.m_eState = LoadingState.ERROR;
                m_eStageResult = StageResult.SR_ERROR;
                yield break;
            }
            if (kFileDetail.m_kFileName.Equals("updater.bat"))
            {
                kFileLocalCachePath = kUpdaterDirPath + kFileDetail.m_kFileName;
            }

            UT_HttpDownloadTask kDownloadTask = new UT_HttpDownloadTask(kFileRemotePath, kFileLocalCachePath);
            kDownloadTask.Start();
            while (!kDownloadTask.Finished)
            {
                long lTotalSize = lFinishDownloadSize + kDownloadTask.NowSize;
                long lRealSize = lRealDownloadSize + kDownloadTask.NowSize;
                string sInfo = LC_Localization.Instance.Lang("Download_Required_Resources") + ": " + UT_Helper.FormatFileSize(lTotalSize) + "/" + UT_Helper.FormatFileSize(lTotalFileSize);
                kDownloadingInfo.LoadingUpdate(lTotalSize, lRealSize, sInfo);
                yield return null;
            }
            lFinishDownloadSize += kDownloadTask.NowSize;
            lRealDownloadSize += kDownloadTask.NowSize;
            if (kDownloadTask.DownloadResult != enum_HttpDownload_Result.SUCCESS)
            {
                kDownloadingInfo.LoadingError();
                LC_Event onError = new LC_Event();
                onError.m_eEventType = enum_EventType.ET_FATAL_ERROR;
                onError.m_kVariableMap.SetString(enum_EventType.ET_FATAL_ERROR.ToString(), LC_Localization.Instance.Lang("Cannot_Download_Without_Internet") + kFileDetail.m_kFileName + LC_Localization.Instance.Lang("Close_And_Retry"));
                UT_Helper.NotifyEvent(onError);
                kDownloadingInfo.m_eState = LoadingState.ERROR;
                m_eStageResult = StageResult.SR_ERROR;
                yield break;
            }

            if (kFileDetail.m_kFileName.Equals("playersetting.ini"))
            {
                string kFileLocalLauncherPath = LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER, LC_LauncherFileHelper.FileType.FT_PLAYERSETTING);
                List<string> kroPlayerSettingList = UT_Helper.LoadTxtAllConfig(kFileLocalCachePath);
                for (int i = 0; i < kroPlayerSettingList.Count; i++)
                {
                    string[] kPair = kroPlayerSettingList[i].Split('=');

                    // 除游戏目录外， 其余设置都覆盖
                    if (!kPair[0].Equals("GameDir"))
                    {
                        UT_Helper.SaveTxtConfig(kFileLocalLauncherPath, kPair[0], kPair[1]);
                    }
                }
                File.Delete(kFileLocalCachePath);
            }

            kDownloadedFileList.Add(kFileDetail);
            yield return null;
        }

        if (m_eStageResult != StageResult.SR_ERROR)
        {
            kDownloadingInfo.m_eState = LoadingState.FINISH;
            m_eStageResult = StageResult.SR_SUCCESS;
            kDownloadingInfo.End();
        }
    }

    private static bool IsPathInsideDir(string kBaseDir, string kPath)
    {
        string kFullBase = Path.GetFullPath(kBaseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string kFullPath = Path.GetFullPath(kPath);
        return kFullPath.StartsWith(kFullBase, System.StringComparison.OrdinalIgnoreCase);
    }

}
