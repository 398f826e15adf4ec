/*
 * Shows the launcher's preparation screen, which is a progress bar, a percentage and a tip
 * message. Every frame, Update copies these values from the launcher logic's LoadingInfo, and it
 * hides the progress node while the loading state is ERROR.
 */
using MoonCommonLib;
using UnityEngine;
using UnityEngine.UI;

public class UIPage_Launcher_Prepare : UIBase
{
    #region 成员变量
    public Transform m_kUINode;
    public Slider m_kSlider_Progress;
    public Text m_kText_Progress;
    public Text m_kText_TipMsg;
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

    /// <summary>
    /// No tween is played here; "Show" simply reports a 0.5 s duration and any other name reports
    /// 0.
    /// </summary>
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

    protected void Update()
    {
        _refreshUI();
    }

    protected void _refreshUI()
    {
        LC_LauncherLogic.LauncherLoadingInfo kLoadingInfo = MainAPP.Instance.m_kLauncherLogic.LoadingInfo;

        // In the error state only the progress node is hidden; the rest of the page stays active.
        if (kLoadingInfo.m_eState == LoadingState.ERROR)
        {
            UT_Helper.SetActive(m_kUINode.gameObject, false);
            return;
        }
        UT_Helper.SetActive(m_kUINode.gameObject, true);
        
        m_kSlider_Progress.value = kLoadingInfo.m_fProcess;
        // m_fProcess is a fraction from 0 to 1. The slider takes it as it is, and the label scales
        // it, so 0.4567 is shown as "45.67%".
        m_kText_Progress.text = string.Format("{0:f2}", kLoadingInfo.m_fProcess * 100) + "%";
        m_kText_TipMsg.text = kLoadingInfo.m_kTipMsg;

    }
}
