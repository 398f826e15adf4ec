using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LC_LauncherStage_Prepare : LC_LauncherStageBase
{
    public override void Start()
    {
        // Only the base Stop runs here; the override stops m_kCoroutine, which belongs to the
        // previous run.
        base.Stop();
        base.Start();

        // The coroutine runs on the launcher logic object, so Stop must stop it there.
        m_kCoroutine = MainAPP.Instance.m_kLauncherLogic.StartCoroutine(_asyncPrepare());
    }

    public override void Stop()
    {
        MainAPP.Instance.m_kLauncherLogic.StopCoroutine(m_kCoroutine);
    }

    protected IEnumerator _asyncPrepare()
    {
        LC_LauncherLogic launcherLogic = MainAPP.Instance.m_kLauncherLogic;
        LC_LauncherLogic.LauncherLoadingInfo downloadingInfo = launcherLogic.LoadingInfo;

        // 2 下载launcher的version和filelist
        List<string> kDownloadFileList = new List<string>();
        kDownloadFileList.Add("LauncherData/version.txt");
        kDownloadFileList.Add("LauncherData/filelist.txt");

        string kTempDirPath = LC_LauncherFileHelper.GetDirPath(LC_LauncherFileHelper.DirType.DT_LOCAL_TEMP);

        // 5 * 1024 * 1024 = 5,242,880 is passed as the expected total.
        downloadingInfo.Begin(5 * 1024 * 1024);

        long lDownloadSize = 0;

        ThinkingStatistics.TrackEvent("ta_launcher_download_selfconfig", "{}");

        foreach (string kFileName in kDownloadFileList)
        {
            string kNetPath = LC_LauncherFileHelper.CDNUrl + kFileName;
            string kSavePath = kTempDirPath + kFileName;
            UT_HttpDownloadTask kDownloadTask = new UT_HttpDownloadTask(kNetPath, kSavePath);
            kDownloadTask.Start();
            while (!kDownloadTask.Finished)
            {
                downloadingInfo.LoadingUpdate(lDownloadSize + kDownloadTask.NowSize, lDownloadSize + kDownloadTask.NowSize);
                // Whatever fraction LoadingUpdate sets is scaled into 0 to 0.4 for this phase.
                downloadingInfo.m_fProcess *= 0.4f;
                downloadingInfo.m_kTipMsg = LC_Localization.Instance.Lang("Reading_Config");
                yield return null;
            }
            // The running total makes the second file's progress continue from the first file's
            // size.
            lDownloadSize += kDownloadTask.NowSize;
            // On failure the stage exits without setting a result, so it never reports success.
            if (kDownloadTask.DownloadResult != enum_HttpDownload_Result.SUCCESS)
            {
                downloadingInfo.LoadingError();
                UT_Helper.ShowNotifyDialog(LC_Localization.Instance.Lang("Cannot_Download_Without_Internet") + kFileName + LC_Localization.Instance.Lang("Close_And_Retry"), enum_EventType.ET_DEFAULT_ERROR);
                yield break;
            }
            yield return null;
        }

        ThinkingStatistics.TrackEvent("ta_launcher_start_checkself", "{}");

        // 3 檢查 launcher的本地文件和launcher.filelist的差异
        bool bCheckSum_Launcher = launcherLogic.CheckSum_Launcher();
        // The negated checksum result is passed in, and the tip text below depends on it.
        IEnumerator kIter_Diff_Launcher = launcherLogic.ComputeFileDiff_Launcher(!bCheckSum_Launcher);
        while (kIter_Diff_Launcher.MoveNext())
        {
            // Progress moves from 0.4 to 0.5; halfway through it is 0.45. It then jumps to 0.7 and
            // 0.95.
            downloadingInfo.m_fProcess = 0.4f + launcherLogic.ComputeFileDiffProgress_Launcher * 0.1f;
            if (bCheckSum_Launcher)
            {
                downloadingInfo.m_kTipMsg = LC_Localization.Instance.Lang("Checking_Launcher");
            }
            else
            {
                downloadingInfo.m_kTipMsg = LC_Localization.Instance.Lang("Launcher_Reload_On_Damage");
            }
            yield return null;
        }
        ThinkingStatistics.TrackEvent("ta_launcher_finish_checkself", "{}");

        ThinkingStatistics.TrackEvent("ta_launcher_download_pcconfig", "{}");

        // 4 请求ro.version
        downloadingInfo.m_fProcess = 0.7f;
        if (launcherLogic.RequestPCInfo() == false)
        {
            downloadingInfo.LoadingError();
            UT_Helper.ShowNotifyDialog(LC_Localization.Instance.Lang("Request_Timeout"), enum_EventType.ET_FATAL_ERROR);
            yield break;
        }

        // 5 请求最新資訊 公万
        ThinkingStatistics.TrackEvent("ta_launcher_start_download_news", "{}");
        // The iterator is stepped once per frame by MoveNext. Its yielded values are not handed to
        // Unity, so a yielded wait does not delay it.
        IEnumerator kIter_RequestConfig = launcherLogic.RequestConfigAndBg();
        while (kIter_RequestConfig.MoveNext())
        {
            downloadingInfo.m_fProcess = 0.95f;
            downloadingInfo.m_kTipMsg = LC_Localization.Instance.Lang("Loading_Launcher_Config");
            yield return null;
        }
        ThinkingStatistics.TrackEvent("ta_launcher_finish_download_news", "{}");

        downloadingInfo.End();

        ThinkingStatistics.TrackEvent("ta_launcher_finish_download_allconfig", "{}");

        // Success is set only after every step above has completed.
        m_eStageResult = StageResult.SR_SUCCESS;
    }

}
