/*
 * Install stage panel that lets the player pick an install folder and start installation through
 * the shared launcher logic. It redraws when that logic raises stage-type or stage-detail
 * semaphores, which Update polls each frame while the panel is active. Show redraws both parts at
 * once so the panel is correct before any signal arrives.
 */
using UnityEngine;
using UnityEngine.UI;

using MoonCommonLib;

//
public class UICom_Launcher_Stage_GameInstall : UIBase
{
    //界面组件
    public RectTransform m_kNode_InstallDir;
    public InputField m_kInput_InstallDir;
    public UI_Com_CustomButton m_kBtn_Install;
    public UI_Com_CustomButton m_kBtn_Tool;

    protected LC_Semaphore m_kSemaphore_Launcher_StageType = new LC_Semaphore(LC_SemaphoreManager.SemaphoreTag.ST_LAUNCHER_STAGE_TYPE);
    protected LC_Semaphore m_kSemaphore_Launcher_StageDetail = new LC_Semaphore(LC_SemaphoreManager.SemaphoreTag.ST_LAUNCHER_STAGE_DETAIL);

    #region UI逻辑
    public override void Show()
    {
        UT_Helper.SetActive(gameObject, true);
        _refreshUI_StageType();
        _refreshUI_StageDetail();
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
    //更改安装路径
    public void OnBtn_ChangeInstallDir()
    {
        // An empty picker result counts as cancel and resubmits the current game folder, so a
        // cancelled choice keeps that folder.
        string directoryPath = UT_WinDLL.GetDir();

        //为空则取消选择
        if (string.IsNullOrEmpty(directoryPath))
        {
            directoryPath = LC_LauncherFileHelper.GetDirPath(LC_LauncherFileHelper.DirType.DT_LOCAL_GAME);
        }

        MainAPP.Instance.m_kLauncherLogic.SetDirPath_Game(directoryPath);
    }
    //游戏安装
    public void OnBtn_Install()
    {
        // This only starts the install; the resulting stage changes reach this panel through the
        // semaphores.
        MainAPP.Instance.m_kLauncherLogic.Start_Game_Install();
    }
    #endregion

    protected void Update()
    {
        //游戏安装状态信号量检查
        if (this.m_kSemaphore_Launcher_StageType.Check(true))
        {
            _refreshUI_StageType();
        }
        //路径选择状态信号量检查
        if (this.m_kSemaphore_Launcher_StageDetail.Check(true))
        {
            _refreshUI_StageDetail();
        }
    }

    /// <summary>
    /// While installation is needed, the folder row and buttons are usable, and while installing
    /// they are locked; any other stage hides the panel, which also stops Update until it is shown
    /// again.
    /// </summary>
    protected void _refreshUI_StageType()
    {
        switch (MainAPP.Instance.m_kLauncherLogic.CurrentStageType)
        {
            case enum_Launcher_StageType.ST_GAME_NEED_INSTALL:
                UT_Helper.SetActive(m_kNode_InstallDir.gameObject, true);
                m_kBtn_Install.ButtonEnable = true;

                m_kBtn_Tool.ButtonEnable = true;
                break;
            case enum_Launcher_StageType.ST_GAME_INSTALLING:
                UT_Helper.SetActive(m_kNode_InstallDir.gameObject, false);
                m_kBtn_Install.ButtonEnable = false;

                m_kBtn_Tool.ButtonEnable = false;
                break;
            default:
                Hide();
                break;
        }
    }

    protected void _refreshUI_StageDetail()
    {
        string directoryPath = LC_LauncherFileHelper.GetDirPath(LC_LauncherFileHelper.DirType.DT_LOCAL_GAME);

        m_kInput_InstallDir.text = directoryPath;
    }
    #endregion
}
