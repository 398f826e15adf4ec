/*
 * Static DOTween helpers for UI show and hide animations, plus the button and tab state enums used
 * by the other UI scripts. Each tween helper first kills any tweens running on its target, then
 * snaps the target to the animation's start value, then returns the new tween so callers can chain
 * callbacks. bReverse swaps the direction, so the same call also plays the hide version. Because
 * of the snap, repeated calls restart from the same pose rather than from wherever an interrupted
 * tween stopped.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class UI_Helper
{
	/// <summary>
	/// 普通按钮状态
	/// </summary>
	public enum ButtonState
	{
		Normal = 0,
		Highlighted = 1,
		Pressed = 2,
		Disabled = 3,
	}

    /// <summary>
    /// TS_INVALID is the state UI_TabGroup skips and UI_Tab shows with its invalid colors.
    /// </summary>
    public enum TabState
    {
        TS_NORMAL = 0,
        TS_SELECT = 1,
        TS_INVALID = 2,
    }


    public static Tweener DoTween_Fade_Default(CanvasGroup kCanvasGroup, bool bReverse, float fAnimLength)
    {
        // DOKill stops any fade still running on this group; without it an older tween would keep
        // writing alpha alongside the new one.
        kCanvasGroup.DOKill();
        if (!bReverse)
        {
            kCanvasGroup.alpha = 0;
            return kCanvasGroup.DOFade(1, fAnimLength);
        }
        else
        {
            kCanvasGroup.alpha = 1;
            return kCanvasGroup.DOFade(0, fAnimLength);
        }
    }

    public static Tweener DoTween_ScaleXAnim_Default(Transform kTransform, bool bReverse, float fAnimLength, float fDelayTime)
    {
        kTransform.DOKill();
        if (!bReverse)
        {
            // Entrance starts at zero width and 60% height. Y grows to full over half the length
            // while X springs open over the full length, both after the same delay. With
            // fAnimLength 0.4, Y settles at 0.2s and X at 0.4s. Only the X tween is returned, so
            // callbacks on the result fire when the longer one ends.
            kTransform.localScale = new Vector3(0.0f, 0.6f, 1);
            kTransform.DOScaleY(1, fAnimLength * 0.5f).SetEase(Ease.OutElastic, 1, -0.2f).SetDelay(fDelayTime);
            return kTransform.DOScaleX(1, fAnimLength).SetEase(Ease.OutElastic, 0.5f, -0.25f).SetDelay(fDelayTime);
        }
        else
        {
            kTransform.localScale = Vector3.one;
            // Hiding collapses only X and leaves Y at 1.
            return kTransform.DOScaleX(0, fAnimLength).SetEase(Ease.InElastic, 0.5f, -0.25f).SetDelay(fDelayTime);
        }
    }

    public static Tweener DoTween_ScaleYAnim_Default(Transform kTransform, bool bReverse, float fAnimLength, float fDelayTime)
    {
        kTransform.DOKill();
        if (!bReverse)
        {
            // Mirror of the X version with the axes swapped: X grows over half the length, and the
            // returned Y tween runs for the full length.
            kTransform.localScale = new Vector3(0.6f, 0.0f, 1);
            kTransform.DOScaleX(1, fAnimLength * 0.5f).SetEase(Ease.OutElastic, 1, -0.2f).SetDelay(fDelayTime);
            return kTransform.DOScaleY(1, fAnimLength).SetEase(Ease.OutElastic, 0.5f, -0.25f).SetDelay(fDelayTime);
        }
        else
        {
            kTransform.localScale = Vector3.one;
            return kTransform.DOScaleY(0, fAnimLength).SetEase(Ease.InElastic, 0.5f, -0.25f).SetDelay(fDelayTime);
        }
    }

    public static Tweener DoTween_ScaleAnim_Default(Transform kTransform, bool bReverse, float fAnimLength, float fDelayTime)
    {
        kTransform.DOKill();
        if (!bReverse)
        {
            // Z also starts at 0.6; DOScale(1) drives all three axes to 1 together with one ease.
            kTransform.localScale = new Vector3(0.6f, 0.0f, 0.6f);
            return kTransform.DOScale(1, fAnimLength).SetEase(Ease.OutElastic, 1, -0.2f).SetDelay(fDelayTime);
        }
        else
        {
            kTransform.localScale = Vector3.one;
            return kTransform.DOScale(0, fAnimLength).SetEase(Ease.InElastic, 0.5f, -0.25f).SetDelay(fDelayTime);
        }
    }

    public static Tweener DOTween_AnchorPos(RectTransform kRectTransform, Vector2 kStartPos, Vector2 kEndPos, bool bReverse, float fAnimLength, float fDelayTime)
    {
        kRectTransform.DOKill();
        if (!bReverse)
        {
            kRectTransform.anchoredPosition = kStartPos;
            // The move runs over half of fAnimLength, so a length of 0.6 moves for 0.3s after the
            // delay.
            return kRectTransform.DOAnchorPos(kEndPos, fAnimLength * 0.5f).SetEase(Ease.OutElastic, 0.2f, 1).SetDelay(fDelayTime);
        }
        else
        {
            // Reverse snaps to kEndPos and travels back to kStartPos, so one pair of positions
            // serves both showing and hiding.
            kRectTransform.anchoredPosition = kEndPos;
            return kRectTransform.DOAnchorPos(kStartPos, fAnimLength * 0.5f).SetEase(Ease.InElastic, 0.2f, 1).SetDelay(fDelayTime);
        }
    }

    public static Tweener DOTween_AnchorPosX(RectTransform kRectTransform, float fStartPosX, float fEndPosX, bool bReverse, float fAnimLength, float fDelayTime)
    {
        // Y is read before the snap so only X changes; the element keeps its current vertical
        // position.
        float fOldPosY = kRectTransform.anchoredPosition.y;
        kRectTransform.DOKill();
        if (!bReverse)
        {
            kRectTransform.anchoredPosition = new Vector2(fStartPosX, fOldPosY);
            return kRectTransform.DOAnchorPosX(fEndPosX, fAnimLength * 0.5f).SetEase(Ease.OutElastic, 0.2f, 1).SetDelay(fDelayTime);
        }
        else
        {
            kRectTransform.anchoredPosition = new Vector2(fEndPosX, fOldPosY);
            return kRectTransform.DOAnchorPosX(fStartPosX, fAnimLength * 0.5f).SetEase(Ease.InElastic, 0.2f, 1).SetDelay(fDelayTime);
        }
    }

    public static Tweener DOTween_AnchorPosY(RectTransform kRectTransform, float fStartPosY, float fEndPosY, bool bReverse, float fAnimLength, float fDelayTime)
    {
        // Same as the X variant with the axes swapped: the current X is preserved.
        float fOldPosX = kRectTransform.anchoredPosition.x;
        kRectTransform.DOKill();
        if (!bReverse)
        {
            kRectTransform.anchoredPosition = new Vector2(fOldPosX, fStartPosY);
            return kRectTransform.DOAnchorPosY(fEndPosY, fAnimLength * 0.5f).SetEase(Ease.OutElastic, 0.2f, 1).SetDelay(fDelayTime);
        }
        else
        {
            kRectTransform.anchoredPosition = new Vector2(fOldPosX, fEndPosY);
            return kRectTransform.DOAnchorPosY(fStartPosY, fAnimLength * 0.5f).SetEase(Ease.InElastic, 0.2f, 1).SetDelay(fDelayTime);
        }
    }
}
