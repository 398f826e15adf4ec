using System.Collections;
using System.Collections.Generic;

public class LC_LauncherStage_GameUpdate : LC_LauncherStageBase
{

    public override void Start()
    {
        base.Stop();
        base.Start();

        m_kCoroutine = MainAPP.Instance.m_kLauncherLogic.StartCoroutine(_asyncGameUpdate());
    }

    public override void Stop()
    {
        MainAPP.Instance.m_kLauncherLogic.StopCoroutine(m_kCoroutine);
    }

    protected IEnumerator _asyncGameUpdate()
    {
        // 重設進度條用
        MainAPP.Instance.m_kLauncherLogic.LoadingInfo.ReUse();
        yield return null;

        IEnumerator downloadTask = MainAPP.Instance.m_kLauncherLogic.DownloadGameZip(true);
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

        bool bClearFirst = UT_Helper.ComparePCVersion(MainAPP.Instance.m_kLauncherLogic.PCInfo.localVersion, MainAPP.Instance.m_kLauncherLogic.PCInfo.targetVersion) == 1;

        IEnumerator unzipTask = MainAPP.Instance.m_kLauncherLogic.UnzipGame(bClearFirst);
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

        UT_WinDLL.HideFile(LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_GAME, LC_LauncherFileHelper.FileType.FT_RO_EXE));
        // 保存只有上所有游戏資料解压后才會把版本更新
        UT_Helper.SaveTxtConfig(LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_GAME, LC_LauncherFileHelper.FileType.FT_VERSION), "Version", MainAPP.Instance.m_kLauncherLogic.PCInfo.targetVersion);

        m_eStageResult = StageResult.SR_SUCCESS;
    }

}
