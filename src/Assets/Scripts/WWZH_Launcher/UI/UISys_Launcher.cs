/*
 * Acts as the launcher's top-level UI: it picks the prepare, updater or main page from the current
 * stage, and it shows queued events one at a time in a tip dialog. Events enter through PushEvent,
 * and Update takes out at most one per frame, and only while the dialog is closed. The stage-type
 * semaphore makes Update choose the page again when it fires.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class UISys_Launcher : UIBase 
{
    #region 成员变量
    public CanvasGroup m_kCanvasGroup;
    public UIPage_Launcher_Main m_kPage_Main;
    public UIPage_Launcher_Updater m_kPage_Updater;
    public UIPage_Launcher_Prepare m_kPage_Prepare;
    public UICom_Launcher_DialogTip m_kCom_DialogTip;

    public RectTransform m_kRTrans_UIRoot;

    protected LC_Semaphore m_kSemaphore_Launcher_StageType = new LC_Semaphore(LC_SemaphoreManager.SemaphoreTag.ST_LAUNCHER_STAGE_TYPE);
    protected LC_Semaphore m_kSemaphore_Launcher_StageDetail = new LC_Semaphore(LC_SemaphoreManager.SemaphoreTag.ST_LAUNCHER_STAGE_DETAIL);

    /// <summary>
    /// Events are handled in first-in, first-out order: each new event is added to the end, and the
    /// oldest one, at index 0, is shown next.
    /// </summary>
    protected List<LC_Event> m_kEventList = new List<LC_Event>();
    #endregion

    #region UIBase函数
    public override void Show()
    {
        UT_Helper.SetActive(gameObject, true);
        PlayAnimation("Show", 0f);
        _initUI();
        _refreshUI_StageType();
    }

    public override void Hide()
    {
        UT_Helper.SetActive(gameObject, false);
    }

    /// <summary>
    /// DOKill stops any fade already running before the alpha is reset to 0. The canvas then fades
    /// in over 1 s after fDelay, and the main page's animation starts 0.5 s after the fade. "Show"
    /// returns 1.0, and any other name returns 0.
    /// </summary>
    public override float PlayAnimation(string kAnimationName, float fDelay)
	{
        float fPlayAnimTimeLen = fDelay;

        if (kAnimationName == "Show")
        {
            m_kCanvasGroup.DOKill();
            m_kCanvasGroup.alpha = 0.0f;
            m_kCanvasGroup.DOFade(1.0f, 1.0f).SetDelay(fPlayAnimTimeLen);
            
            fPlayAnimTimeLen += 0.5f;

            m_kPage_Main.PlayAnimation("Show", fPlayAnimTimeLen);
            fPlayAnimTimeLen += 0.5f;
        }

        return fPlayAnimTimeLen - fDelay;
	}
    #endregion

    public void SetUIScale(float x, float y)
    {
        m_kRTrans_UIRoot.localScale = new Vector3(x, y, 1f);
    }

    public void PushEvent(LC_Event kEvent)
    {
        m_kEventList.Add(kEvent);
    }

    #region LOGIC方法
    protected void Update()
    {
        _refreshUI_Event();
        if (m_kSemaphore_Launcher_StageType.Check(true)) _refreshUI_StageType();
    }

    protected void _initUI()
    {
        m_kCom_DialogTip.Hide();
    }

    /// <summary>
    /// A new event waits until the current tip dialog is closed, so a burst of events is shown one
    /// after another, at most one new dialog per frame.
    /// </summary>
    protected void _refreshUI_Event()
    {
        if (m_kCom_DialogTip.IsVisible()) return;
        if (m_kEventList.Count <= 0) return;
        LC_Event kEvent = m_kEventList[0];
        m_kEventList.RemoveAt(0);
        m_kCom_DialogTip.Show();
        m_kCom_DialogTip.SetData(kEvent);
    }

    /// <summary>
    /// ST_PREPARE shows the prepare page, the game stages show the main page, and the
    /// launcher-update stages show the updater. Any other stage, such as ST_GAME_REPAIR, leaves the
    /// page visibility unchanged.
    /// </summary>
    protected void _refreshUI_StageType()
    {
        LC_LauncherLogic launcherLogic = MainAPP.Instance.m_kLauncherLogic;

        switch (launcherLogic.CurrentStageType)
        {
            case enum_Launcher_StageType.ST_PREPARE:
                m_kPage_Main.Hide();
                m_kPage_Updater.Hide();
                m_kPage_Prepare.Show();
                break;

            case enum_Launcher_StageType.ST_GAME_NEED_INSTALL:
            case enum_Launcher_StageType.ST_GAME_INSTALLING:
            case enum_Launcher_StageType.ST_GAME_NEED_UPDATE:
            case enum_Launcher_StageType.ST_GAME_UPDATING:
            case enum_Launcher_StageType.ST_GAME_NORMAL:
                m_kPage_Main.Show();
                m_kPage_Updater.Hide();
                m_kPage_Prepare.Hide();
                break;

            case enum_Launcher_StageType.ST_LAUNCHER_NEED_UPDATE:
            case enum_Launcher_StageType.ST_LAUNCHER_UPDATING:
            case enum_Launcher_StageType.ST_LAUNCHER_WAIT_RESTART:
                m_kPage_Main.Hide();
                m_kPage_Updater.Show();
                m_kPage_Prepare.Hide();
                break;
        }
    }
    #endregion
}
