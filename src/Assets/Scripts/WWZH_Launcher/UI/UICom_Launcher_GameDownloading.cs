/*
 * Mirrors the launcher's current loading info onto a progress bar and text labels. It redraws on
 * Show and then every frame from Update while the object is active, and it only reads that state,
 * never changes it.
 */
using UnityEngine;
using UnityEngine.UI;

using MoonCommonLib;

//
public class UICom_Launcher_GameDownloading : UIBase
{
    public Slider m_kSlider_Progress;
    public Text m_kText_Progress;
    public Text m_kText_DownloadSize;
    public Text m_kText_DowndSpeed;
    public Text m_kText_RemainingTime;

    #region UI逻辑
    public override void Show()
    {
        UT_Helper.SetActive(gameObject, true);

        _refreshUI();
    }

    public override void Hide()
    {
        UT_Helper.SetActive(gameObject, false);
    }

    public override float PlayAnimation(string kAnimationName, float fDelay)
    {
        return 0.0f;
    }

    protected void Update()
    {
        _refreshUI();
    }

    protected void _refreshUI()
    {
        LC_LauncherLogic.LauncherLoadingInfo kInfo = MainAPP.Instance.m_kLauncherLogic.LoadingInfo;

        m_kSlider_Progress.value = kInfo.m_fProcess;
        // m_fProcess is treated as a 0–1 fraction, so 0.4567 is shown as "45.67%".
        m_kText_Progress.text = string.Format("{0:f2}", kInfo.m_fProcess * 100.0f) + "%";
        m_kText_DownloadSize.text = kInfo.m_kTipMsg;
        // The speed and remaining-time labels are shown only when the info asks for them;
        // otherwise both are hidden rather than left with stale text.
        if (kInfo.m_bShowSpeed)
        {
            m_kText_DowndSpeed.transform.gameObject.SetActive(true);
            m_kText_RemainingTime.transform.gameObject.SetActive(true);
            m_kText_DowndSpeed.text = LC_Localization.Instance.Lang("Download_Speed") + ": " + UT_Helper.FormatFileSize(kInfo.m_lSpeed) + "/s";
            m_kText_RemainingTime.text = LC_Localization.Instance.Lang("Estimated_Remaining_Time") + ": " + UT_Helper.FormatSecondsToHMS(kInfo.m_fRemainingTime);
        }
        else
        {
            m_kText_DowndSpeed.transform.gameObject.SetActive(false);
            m_kText_RemainingTime.transform.gameObject.SetActive(false);
        }
    }
    #endregion
}
