using UnityEngine;

/// <summary>
/// 界面基类 (base of the launcher's UI parts)
/// </summary>
public class UIBase : MonoBehaviour
{
    //显示
    public virtual void Show()
    {
        UT_Helper.SetActive(gameObject, true);
    }

    //隐藏
    public virtual void Hide()
    {
        UT_Helper.SetActive(gameObject, false);
    }

    //播放动画, 返回动画时长
    public virtual float PlayAnimation(string kAnimationName, float fDelay)
    {
        return 0.0f;
    }

    //是否显示中 (Show called and not hidden since)
    public virtual bool IsVisible()
    {
        return gameObject != null && gameObject.activeSelf;
    }
}
