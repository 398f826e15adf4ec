/*
 * Generic prompt dialog driven by an LC_Event. SetData stores the event and calls _refreshUI.
 * _refreshUI uses the event type to choose the title, content, visible buttons and confirm action,
 * reading values from the event's variable map and from MainAPP's launcher logic. Each button
 * handler runs its stored action and then hides the dialog. Show plays the same 0.5 s fade and
 * scale as the feedback dialog. An event type with no case leaves the old texts, hides both
 * buttons and clears both actions.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 提示对话框
/// </summary>
public class UICom_Launcher_DialogTip : UIBase
{
    // 节点
    public RectTransform m_kUINode;

    public CanvasGroup m_kCanvasGroup;      // 根节点

    public Text m_kText_Title;              // 对话框标题
    public Text m_kText_Content;            // 对话框内容

    public Text m_kText_Btn_Cancel;         // cancel节点
    public Text m_kText_Btn_Confirm;        // confirm节点

    public RectTransform m_kNode_Btn_Cancel;      // cancel节点
    public RectTransform m_kNode_Btn_Confirm;     // confirm节点

    /// <summary>
    /// Must be set through SetData before _refreshUI reads it.
    /// </summary>
    protected LC_Event m_kEvent;
    /// <summary>
    /// Both actions are rebuilt on every refresh.
    /// </summary>
    protected Action m_kAction_Cancel;
    protected Action m_kAction_Confirm;

    public override void Show()
    {
        UT_Helper.SetActive(gameObject, true);
        PlayAnimation("Show", 0.0f);
    }

    public override void Hide()
    {
        UT_Helper.SetActive(gameObject, false);
    }

    /// <summary>
    /// For "Show", returns 0.5 regardless of delay; for other names, returns 0.
    /// </summary>
    public override float PlayAnimation(string kAnimationName, float fDelay)
    {
        float fLeftTime = fDelay;
        if (kAnimationName == "Show")
        {
            UI_Helper.DoTween_Fade_Default(m_kCanvasGroup, false, 0.5f);
            UI_Helper.DoTween_ScaleAnim_Default(m_kUINode, false, 0.5f, fLeftTime);
            fLeftTime += 0.5f;
        }

        return fLeftTime - fDelay;
    }
    
    /// <summary>
    /// SetData only fills the content; it does not call Show.
    /// </summary>
    public void SetData(LC_Event kEvent)
    {
        m_kEvent = kEvent;
        _refreshUI();
    }

    public void OnBtn_Cancel()
    {
        // The action runs before Hide.
        if (m_kAction_Cancel != null)
        {
            m_kAction_Cancel();
        }
        this.Hide();
    }

    public void OnBtn_Confirm()
    {
        if (m_kAction_Confirm != null)
        {
            m_kAction_Confirm();
        }
        this.Hide();
    }

    protected void _refreshUI()
    {
        // Resets the actions so the previous event's action does not carry over. Cases without an
        // action, such as ET_DEFAULT_ERROR, just close on confirm.
        m_kAction_Cancel = null;
        m_kAction_Confirm = null;

        bool bShowCancelBtn = false;
        bool bShowConfirmBtn = false;

        // The button labels are localized again on every refresh.
        m_kText_Btn_Cancel.text = LC_Localization.Instance.Lang("Cancel");
        m_kText_Btn_Confirm.text = LC_Localization.Instance.Lang("Confirm");

        // Captured by the confirm lambdas, which call into the launcher logic at click time.
        LC_LauncherLogic kLauncherLogic = MainAPP.Instance.m_kLauncherLogic;

        switch (m_kEvent.m_eEventType)
        {
            // 致命错误
            case enum_EventType.ET_FATAL_ERROR:
                {
                    m_kText_Title.text = LC_Localization.Instance.Lang("Error");
                    // The message is stored under the enum's name string as its key, the same key
                    // UICom_Launcher_DialogService uses when it sends ET_DEFAULT_ERROR.
                    m_kText_Content.text = m_kEvent.m_kVariableMap.GetString(enum_EventType.ET_FATAL_ERROR.ToString());

                    bShowCancelBtn = false;
                    bShowConfirmBtn = true;

                    // Only confirm is shown, and it quits the application.
                    m_kAction_Confirm = () => { MainAPP.QuitApp(); };
                }
                break;
            // 一般警告
            case enum_EventType.ET_DEFAULT_ERROR:
                {
                    m_kText_Title.text = LC_Localization.Instance.Lang("Remind");
                    // Same enum-name key convention; confirm only closes the dialog.
                    m_kText_Content.text = m_kEvent.m_kVariableMap.GetString(enum_EventType.ET_DEFAULT_ERROR.ToString());

                    bShowCancelBtn = false;
                    bShowConfirmBtn = true;
                }
                break;
            // 游戏安装路径错误,不可被写入
            case enum_EventType.ET_GAME_INSTALL_DIR_ERROR:
                {
                    m_kText_Title.text = LC_Localization.Instance.Lang("Remind");
                    m_kText_Content.text = LC_Localization.Instance.Lang("Unretchable_Install_Path");

                    bShowCancelBtn = false;
                    bShowConfirmBtn = true;
                }
                break;
            // 游戏安装路径错误,剩余空间不足
            case enum_EventType.ET_GAME_INSTALL_NO_SPACE:
                {
                    // The sender must provide the "Volume", "FreeSpace" and "NeedSpace" entries.
                    string kVolume = m_kEvent.m_kVariableMap.GetString("Volume");
                    float fFreeSpace = m_kEvent.m_kVariableMap.GetFloat("FreeSpace");
                    float fNeedSpace = m_kEvent.m_kVariableMap.GetFloat("NeedSpace");

                    m_kText_Title.text = LC_Localization.Instance.Lang("Remind");
                    m_kText_Content.text = string.Format(LC_Localization.Instance.Lang("Determine_Install_Path"), kVolume);      // 此磁盘
                    // Appended to the first line. The format receives the needed space first and
                    // the free space second.
                    m_kText_Content.text += string.Format(LC_Localization.Instance.Lang("Not_Enough_Space_On_Disk"), fNeedSpace, fFreeSpace);

                    bShowCancelBtn = false;
                    bShowConfirmBtn = true;
                }
                break;
            // 启动器版本过低需要更行
            case enum_EventType.ET_LAUNCHER_NEED_UPDATE:
                {
                    m_kText_Title.text = LC_Localization.Instance.Lang("Remind");        // 提示
                    m_kText_Content.text = LC_Localization.Instance.Lang("Launcher_Need_Update") + "\n";        // 重大版本更新，需要重新下载启用安装程序（启动器）

                    // The versions are read at refresh time; later changes appear only after
                    // another SetData.
                    string kCurrentVersion = kLauncherLogic.CDNInfo.m_kCurrent_LauncherVersion;
                    string kTarVersion = kLauncherLogic.CDNInfo.m_kTarget_LauncherVersion;
                    m_kText_Content.text += LC_Localization.Instance.Lang("Current_Version") + ": " + kCurrentVersion + "\n";   // 当前版本：
                    m_kText_Content.text += LC_Localization.Instance.Lang("Target_Version") + ": " + kTarVersion + "\n";    // 目标版本

                    bShowCancelBtn = false;
                    bShowConfirmBtn = true;
                    // Confirm starts the launcher update.
                    m_kAction_Confirm = () => { kLauncherLogic.BeginLauncherUpdate(); };
                }
                break;
            case enum_EventType.ET_GAME_NEED_UPDATE:      // 游戏需要更新
                {
                    m_kText_Title.text = LC_Localization.Instance.Lang("Remind");        // 提示
                    m_kText_Content.text = LC_Localization.Instance.Lang("Game_Need_Update") + "\n";        // 游戏需要更新

                    // The game versions come from PCInfo instead of CDNInfo.
                    string kCurrentVersion = kLauncherLogic.PCInfo.localVersion;
                    string kTarVersion = kLauncherLogic.PCInfo.targetVersion;
                    m_kText_Content.text += LC_Localization.Instance.Lang("Current_Version") + ": " + kCurrentVersion + "\n";   // 当前版本：
                    m_kText_Content.text += LC_Localization.Instance.Lang("Target_Version") + ": " + kTarVersion + "\n";    // 目标版本

                    bShowCancelBtn = false;
                    bShowConfirmBtn = true;
                    // Confirm starts the game update.
                    m_kAction_Confirm = () => { kLauncherLogic.Start_Game_Update(); };
                }
                break;
            case enum_EventType.ET_LAUNCHER_WAIT_FINISH_UPDATE:
                {
                    m_kText_Title.text = LC_Localization.Instance.Lang("Remind");        // 提示
                    m_kText_Content.text = LC_Localization.Instance.Lang("Restart_Launcher_To_Update");        // 点击确认,重启启用器进行更新

                    bShowCancelBtn = false;
                    bShowConfirmBtn = true;
                    // Confirm calls EndLauncherUpdate.
                    m_kAction_Confirm = () => { kLauncherLogic.EndLauncherUpdate(); };
                }
                break;
            // 游戏下载错误
            case enum_EventType.ET_DOWNLOAD_ERROR:
                {
                    m_kText_Title.text = LC_Localization.Instance.Lang("Error");
                    // This case reads the message under the key "Error", not the enum name.
                    m_kText_Content.text = m_kEvent.m_kVariableMap.GetString("Error");

                    bShowCancelBtn = false;
                    bShowConfirmBtn = true;
                    // Confirm recomputes the launcher stage.
                    m_kAction_Confirm = () => { kLauncherLogic.ComputeStageType(); };
                }
                break;
            // 确认退出
            case enum_EventType.ET_QUIT_APP:
                {
                    m_kText_Title.text = LC_Localization.Instance.Lang("Remind");        // 提示
                    m_kText_Content.text = LC_Localization.Instance.Lang("Close_Launcher_Or_Not");        // 是否退出

                    // Cancel has no action here, so it only hides the dialog.
                    bShowCancelBtn = true;
                    bShowConfirmBtn = true;
                    m_kAction_Confirm = () => { MainAPP.QuitApp(); };
                }
                break;
            // 确认删除
            case enum_EventType.ET_DELETE_GAME:
                {
                    m_kText_Title.text = LC_Localization.Instance.Lang("Remind");        // 提示
                    m_kText_Content.text = LC_Localization.Instance.Lang("Delete_Game_Or_Not");        // 是否删除

                    bShowCancelBtn = true;
                    bShowConfirmBtn = true;
                    // Confirm clears the game files.
                    m_kAction_Confirm = () => { kLauncherLogic.ClearGameFiles(); };
                }
                break;
        }

        // Button visibility is applied once, after the switch has chosen it.
        UT_Helper.SetActive(m_kNode_Btn_Cancel.gameObject, bShowCancelBtn);
        UT_Helper.SetActive(m_kNode_Btn_Confirm.gameObject, bShowConfirmBtn);
    }
}
