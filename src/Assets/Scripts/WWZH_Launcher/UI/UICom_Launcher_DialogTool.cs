using UnityEngine;
using UnityEngine.UI;

using MoonCommonLib;

//
public class UICom_Launcher_DialogTool : UIBase
{
    public RectTransform m_kUINode;
    public CanvasGroup m_kCanvasGroup;

    #region UI逻辑
    public override void Show()
    {
        UT_Helper.SetActive(gameObject, true);

        PlayAnimation("Show", 0.0f);
    }

    public override void Hide()
    {
        UT_Helper.SetActive(gameObject, false);
    }

    public override float PlayAnimation(string kAnimationName, float fDelay)
    {
        float fProcessDelay = fDelay;
        if (kAnimationName == "Show")
        {
            UI_Helper.DoTween_Fade_Default(m_kCanvasGroup, false, 0.5f);
            UI_Helper.DoTween_ScaleAnim_Default(m_kUINode, false, 0.5f, fProcessDelay);
            fProcessDelay += 0.5f;
        }
        return fProcessDelay - fDelay;
    }
    #endregion

    #region 按钮处理
    //游戏修复
    public void OnBtn_GameRepair()
    {
        Hide();

        MainAPP.Instance.m_kLauncherLogic.GameRepair();
    }
    //清理下载资源
    public void OnBtn_ClearDownloadAssets()
    {
        Hide();

        LC_Event kEvent = new LC_Event();
        kEvent.m_eEventType = enum_EventType.ET_DELETE_GAME;
        UT_Helper.NotifyEvent(kEvent);
    }
#if UNITY_STANDALONE_WIN
    //检查更新
    public void OnBtn_CheckLauncherVersion()
    {
        Hide();
        LC_LauncherLogic kLogic = MainAPP.Instance.m_kLauncherLogic;

        //更新中无法操作
        if (kLogic.CurrentStageType != enum_Launcher_StageType.ST_GAME_INSTALLING 
            && kLogic.CurrentStageType != enum_Launcher_StageType.ST_GAME_UPDATING)
        {
            kLogic.ReCheck();
        }        
    }
#endif
    #endregion
}
