/*
 * When the object is clicked and m_bEnable is set, it plays a short scale "pop" on either
 * m_kEffectTransform or, if that is null, on its own transform.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;


public class UI_Com_ButtonEffect : MonoBehaviour, IPointerClickHandler
{
    public Transform m_kEffectTransform;
    public bool m_bEnable = true;
    public bool m_bEnableAudio = true;
    public void OnPointerClick(PointerEventData eventData)
    {
        if (false == m_bEnable) return;

        if (null == m_kEffectTransform)
        {
            this.transform.localScale = Vector3.one;
            // From() makes the tween jump to 1.3 and then settle back to the scale of 1 set just
            // above, with an OutBack ease. SetUpdate(true) lets the tween run even when
            // Time.timeScale is 0.
            this.transform.DOScale(1.3f, 0.3f).SetEase(Ease.OutBack).From().SetUpdate(true);
        }
        else
        {
            m_kEffectTransform.localScale = Vector3.one;
            m_kEffectTransform.DOScale(1.3f, 0.3f).SetEase(Ease.OutBack).From().SetUpdate(true);
        }
    }
}
