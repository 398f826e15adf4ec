using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LC_LauncherStage_GameRepair : LC_LauncherStageBase
{

    public override void Start()
    {
        base.Stop();
        base.Start();

        m_kCoroutine = MainAPP.Instance.m_kLauncherLogic.StartCoroutine(_asyncGameRepair());
    }

    public override void Stop()
    {
        MainAPP.Instance.m_kLauncherLogic.StopCoroutine(m_kCoroutine);
    }

    protected IEnumerator _asyncGameRepair()
    {
        yield return new WaitForSeconds(0.5f);

        UT_Helper.SaveTxtConfig(LC_LauncherFileHelper.GetFilePath(LC_LauncherFileHelper.DirType.DT_LOCAL_GAME, LC_LauncherFileHelper.FileType.FT_VERSION), "Version", "0.0.0_0");

        LC_LauncherLogic kLauncherLogic = MainAPP.Instance.m_kLauncherLogic;
        kLauncherLogic.RequestPCInfo();
        kLauncherLogic.ComputeStageType();
        kLauncherLogic.Start_Game_Install();
    }

}
