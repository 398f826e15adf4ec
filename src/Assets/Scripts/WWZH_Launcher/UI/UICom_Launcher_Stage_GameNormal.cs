/*
 * Panel with a Play button that asks the launcher logic to check the game version and start the
 * game; Show and Hide only toggle the object, and no animation is played.
 */
using UnityEngine;

using MoonCommonLib;

//
public class UICom_Launcher_Stage_GameNormal : UIBase
{
    #region UI逻辑
    public override void Show()
    {
        UT_Helper.SetActive(gameObject, true);
    }

    public override void Hide()
    {
        UT_Helper.SetActive(gameObject, false);
    }

    public override float PlayAnimation(string kAnimationName, float fDelay)
    {
        return 0.0f;
    }

    public void SetStageType(enum_Launcher_StageType eStageType)
    {
    }

    #region 按钮处理
    //PLAY
    public void OnBtn_Play()
    {
        MainAPP.Instance.m_kLauncherLogic.CheckGameVersionAndStart();
    }
    #endregion
    #endregion
}
