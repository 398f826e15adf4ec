/*
 * Shows the launcher self-update screen. Every frame, Update reads the launcher logic and shows
 * one of two nodes: the download progress with size and speed, or a failure panel with a title and
 * details. Both nodes are hidden outside ST_LAUNCHER_UPDATING. Retry only re-runs the stage
 * computation while that stage is in the error state.
 */
using MoonCommonLib;
using UnityEngine;
using UnityEngine.UI;

public class UIPage_Launcher_Updater : UIBase
{
    #region 成员变量

    public RectTransform m_kNode_Downloading;
    public RectTransform m_kNode_Fail;
    public Slider m_kSlider_Progress;
    public Text m_kText_Progress;
    public Text m_kText_DownloadSize;
    public Text m_kText_DownloadSpeed;
    public Text m_kText_ErrorMsgTitle;
    public Text m_kText_ErrorMsgContent;
    #endregion

    #region UIBase函数
    public override void Show()
    {
        UT_Helper.SetActive(gameObject, true);
        PlayAnimation("Show", 0.5f);
    }

    public override void Hide()
    {
        UT_Helper.SetActive(gameObject, false);
    }

    public override float PlayAnimation(string kAnimationName, float fDelay)
    {
        float fPlayAnimTimeLen = fDelay;

        if (kAnimationName == "Show")
        {
            fPlayAnimTimeLen += 0.5f;
        }

        return fPlayAnimTimeLen - fDelay;
    }
    #endregion

    #region UI控件回调
    /// <summary>
    /// Retry has an effect only during a failed launcher update. In that case ComputeStageType
    /// recomputes the stage, and the per-frame refresh then shows the new state.
    /// </summary>
    public void OnBtn_Retry()
    {
        LC_LauncherLogic launcherLogic = MainAPP.Instance.m_kLauncherLogic;
        if (launcherLogic.CurrentStageType != enum_Launcher_StageType.ST_LAUNCHER_UPDATING) return;
        if (launcherLogic.LoadingInfo.m_eState != LoadingState.ERROR) return;

        launcherLogic.ComputeStageType();
        
    }

    #endregion

    protected void Update()
    {
        _refreshUI();
    }


    protected void _refreshUI()
    {
        LC_LauncherLogic launcherLogic = MainAPP.Instance.m_kLauncherLogic;
        if (launcherLogic.CurrentStageType != enum_Launcher_StageType.ST_LAUNCHER_UPDATING)
        {
            UT_Helper.SetActive(m_kNode_Downloading.gameObject, false);
            UT_Helper.SetActive(m_kNode_Fail.gameObject, false);
            return;
        }
 
        LC_LauncherLogic.LauncherLoadingInfo kLoadingInfo = launcherLogic.LoadingInfo;
        if (kLoadingInfo.m_eState == LoadingState.ERROR)
        {
            UT_Helper.SetActive(m_kNode_Downloading.gameObject, false);
            UT_Helper.SetActive(m_kNode_Fail.gameObject, true);

            // The error message is split on '|' into a title and details, so "Disk full|Not enough
            // space" gives both parts. A message with no '|' keeps the whole text as the title and
            // uses the localized Unknown_Error as the details.
            string[] strArray = kLoadingInfo.m_kErrorMsg.Split('|');
            if (strArray.Length > 0)
            {
                m_kText_ErrorMsgTitle.text = strArray[0];
            }else
            {
                m_kText_ErrorMsgTitle.text = LC_Localization.Instance.Lang("Launcher_Update_Error");
            }
            if (strArray.Length > 1)
            {
                m_kText_ErrorMsgContent.text = strArray[1];
            }else
            {
                m_kText_ErrorMsgContent.text = LC_Localization.Instance.Lang("Unknown_Error");
            }

            return;
        }
        UT_Helper.SetActive(m_kNode_Downloading.gameObject, true);
        UT_Helper.SetActive(m_kNode_Fail.gameObject, false);

        m_kSlider_Progress.value = kLoadingInfo.m_fProcess;
        m_kText_Progress.text = string.Format("{0:f2}", kLoadingInfo.m_fProcess * 100) + "%";

        // m_lSpeed is formatted as a file size with "/s" added, while the size label simply shows
        // the logic's tip message.
        m_kText_DownloadSpeed.text = LC_Localization.Instance.Lang("Download_Speed") + ": " + UT_Helper.FormatFileSize(kLoadingInfo.m_lSpeed) + "/s";
        m_kText_DownloadSize.text = kLoadingInfo.m_kTipMsg;

    }
}
