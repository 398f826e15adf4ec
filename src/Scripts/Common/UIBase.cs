using UnityEngine;

/// <summary>
/// 界面基类 (base of the launcher's UI parts)
/// </summary>
public class UIBase : MonoBehaviour
{
    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    //播放动画, 返回动画时长
    public virtual float PlayAnimation(string kAnimationName, float fDelay)
    {
        return 0.0f;
    }

    public virtual bool IsVisible()
    {
        return gameObject.activeSelf;
    }
}
