/*
 * Update stage panel whose button starts a game update through the launcher logic, while Update
 * polls the stage-type semaphore each frame to redraw the buttons when the stage changes.
 */
using UnityEngine;
using UnityEngine.UI;

using MoonCommonLib;

//
public class UICom_Launcher_Stage_GameUpdate : UIBase
{
    //界面组件
    public UI_Com_CustomButton m_kBtn_Update;
    public UI_Com_CustomButton m_kBtn_Tool;

    protected LC_Semaphore m_kSemaphore_Launcher_StageType = new LC_Semaphore(LC_SemaphoreManager.SemaphoreTag.ST_LAUNCHER_STAGE_TYPE);

    #region UI逻辑
    public override void Show()
    {
        UT_Helper.SetActive(gameObject, true);
        _refreshUI_StageType();
    }

    public override void Hide()
    {
        UT_Helper.SetActive(gameObject, false);
    }

    public override float PlayAnimation(string kAnimationName, float fDelay)
    {
        return 0.0f;
    }

    #region 按钮处理
    //游戏更新
    public void OnBtn_Update()
    {
        // This only starts the update; the stage change arrives later through the semaphore.
        MainAPP.Instance.m_kLauncherLogic.Start_Game_Update();
    }
    #endregion

    protected void Update()
    {
        //游戏更新状态信号量检查
        if (this.m_kSemaphore_Launcher_StageType.Check(true))
        {
            _refreshUI_StageType();
        }
    }

    /// <summary>
    /// Buttons are enabled while an update is needed and locked while updating; any other stage
    /// hides the panel, so it stops polling until shown again.
    /// </summary>
    protected void _refreshUI_StageType()
    {
        switch (MainAPP.Instance.m_kLauncherLogic.CurrentStageType)
        {
            case enum_Launcher_StageType.ST_GAME_NEED_UPDATE:
                m_kBtn_Update.ButtonEnable = true;

                m_kBtn_Tool.ButtonEnable = true;
                break;
            case enum_Launcher_StageType.ST_GAME_UPDATING:
                m_kBtn_Update.ButtonEnable = false;

                m_kBtn_Tool.ButtonEnable = false;
                break;
            default:
                Hide();
                break;
        }
    }
    #endregion
}
