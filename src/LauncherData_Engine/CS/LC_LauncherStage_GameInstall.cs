using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LC_LauncherStage_GameInstall : LC_LauncherStageBase
{
    public override void Start()
    {
        base.Stop();
        base.Start();

        m_kCoroutine = MainAPP.Instance.m_kLauncherLogic.StartCoroutine(_asyncGameInstall());
    }

    public override void Stop()
    {
        MainAPP.Instance.m_kLauncherLogic.StopCoroutine(m_kCoroutine);
    }

    protected IEnumerator _asyncGameInstall()
    {
        // 重設進度條用
        MainAPP.Instance.m_kLauncherLogic.LoadingInfo.ReUse();
        yield return null;

        // 保存遊戯目录
        string playerSettingPath = LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_LAUNCHER, LC_LauncherFileHelper.FileType.FT_PLAYERSETTING);
        string gameDir = LC_LauncherFileHelper.GetDirPath(LC_LauncherFileHelper.DirType.DT_LOCAL_GAME);
        UT_Helper.SaveTxtConfig(playerSettingPath, "GameDir", gameDir);

        IEnumerator downloadTask = MainAPP.Instance.m_kLauncherLogic.DownloadGameZip(false);
        while (downloadTask.MoveNext())
        {
            yield return null;
        }

        // 如果下载出错， 中断
        if (MainAPP.Instance.m_kLauncherLogic.LoadingInfo.m_eState != LoadingState.FINISH)
        {
            m_eStageResult = StageResult.SR_ERROR;
            yield break;
        }

        IEnumerator unzipTask = MainAPP.Instance.m_kLauncherLogic.UnzipGame(true);
        while (unzipTask.MoveNext())
        {
            yield return null;
        }
        // 如果解压出错， 中断
        if (MainAPP.Instance.m_kLauncherLogic.LoadingInfo.m_eState != LoadingState.FINISH)
        {
            m_eStageResult = StageResult.SR_ERROR;
            yield break;
        }

        // 把客戶端偽裝成系統檔案
        UT_WinDLL.HideFile(LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_GAME, LC_LauncherFileHelper.FileType.FT_RO_EXE));
        UT_Helper.SaveTxtConfig(LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_GAME, LC_LauncherFileHelper.FileType.FT_VERSION), "Version", MainAPP.Instance.m_kLauncherLogic.PCInfo.targetVersion);

        m_eStageResult = StageResult.SR_SUCCESS;
    }

}
