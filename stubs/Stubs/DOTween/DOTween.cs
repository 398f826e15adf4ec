// Stand-in for DOTween (DG.Tweening, not on NuGet): the shortcuts the scripts use. A tween really
// moves its value over the frames with its ease; UnityEngine.Player.Step ticks them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        OutQuad,    // DOTween's default
        OutBack,
        InElastic,
        OutElastic,
    }

    public static class DOTween
    {
        private static List<Tweener> s_kTweens = new List<Tweener>();

        internal static void Add(Tweener kTween)
        {
            s_kTweens.Add(kTween);
        }

        // every tween of that target stops where it is
        internal static void Kill(object kTarget)
        {
            s_kTweens.RemoveAll(t => ReferenceEquals(t.m_kTarget, kTarget));
        }

        internal static void Tick(float fDelta)
        {
            foreach (Tweener kTween in s_kTweens.ToArray())
            {
                if (kTween.Advance(fDelta))
                {
                    s_kTweens.Remove(kTween);
                }
            }
        }

        internal static void Clear()
        {
            s_kTweens.Clear();
        }
    }

    // a tween over up to three floats (alpha, a position, a scale)
    public class Tweener
    {
        internal readonly object m_kTarget;
        private readonly Func<Vector3> m_kGetter;
        private readonly Action<Vector3> m_kSetter;
        private Vector3 m_kStart;
        private Vector3 m_kEnd;
        private readonly float m_fDuration;
        private float m_fDelay;
        private float m_fElapsed;
        private bool m_bStarted;
        private Ease m_eEase = Ease.OutQuad;
        private float m_fAmplitude = 1.70158f;
        private float m_fPeriod = 0;

        internal Tweener(object kTarget, Func<Vector3> kGetter, Action<Vector3> kSetter, Vector3 kEnd, float fDuration)
        {
            m_kTarget = kTarget;
            m_kGetter = kGetter;
            m_kSetter = kSetter;
            m_kEnd = kEnd;
            m_fDuration = fDuration;
            DOTween.Add(this);
        }

        public Tweener SetEase(Ease ease)
        {
            m_eEase = ease;
            return this;
        }

        public Tweener SetEase(Ease ease, float amplitude, float period)
        {
            m_eEase = ease;
            m_fAmplitude = amplitude;
            m_fPeriod = period;
            return this;
        }

        public Tweener SetDelay(float delay)
        {
            m_fDelay = delay;
            return this;
        }

        // from the given value back to the current one; jumps there now
        public Tweener From()
        {
            m_bStarted = true;
            m_kStart = m_kEnd;
            m_kEnd = m_kGetter();
            m_kSetter(m_kStart);
            return this;
        }

        public Tweener SetUpdate(bool isIndependentUpdate)
        {
            // no time scale here
            return this;
        }

        // true when it has reached its end
        internal bool Advance(float fDelta)
        {
            m_fElapsed += fDelta;
            if (m_fElapsed < m_fDelay)
            {
                return false;
            }
            if (!m_bStarted)
            {
                m_bStarted = true;
                m_kStart = m_kGetter();
            }
            float fTime = m_fElapsed - m_fDelay;
            if (fTime >= m_fDuration)
            {
                m_kSetter(m_kEnd);
                return true;
            }
            float f = Evaluate(m_eEase, fTime, m_fDuration, m_fAmplitude, m_fPeriod);
            m_kSetter(new Vector3(
                m_kStart.x + (m_kEnd.x - m_kStart.x) * f,
                m_kStart.y + (m_kEnd.y - m_kStart.y) * f,
                m_kStart.z + (m_kEnd.z - m_kStart.z) * f));
            return false;
        }

        // Penner's equations: 0 at the start, 1 at the end
        private static float Evaluate(Ease eEase, float fTime, float fDuration, float fAmplitude, float fPeriod)
        {
            const double TWO_PI = Math.PI * 2;
            float t = fTime / fDuration;
            switch (eEase)
            {
                case Ease.OutBack:
                    t -= 1;
                    return t * t * ((fAmplitude + 1) * t + fAmplitude) + 1;
                case Ease.InElastic:
                case Ease.OutElastic:
                    {
                        if (t <= 0)
                        {
                            return 0;
                        }
                        if (fPeriod == 0)
                        {
                            fPeriod = fDuration * 0.3f;
                        }
                        double s;
                        if (fAmplitude < 1)
                        {
                            fAmplitude = 1;
                            s = fPeriod / 4;
                        }
                        else
                        {
                            s = fPeriod / TWO_PI * Math.Asin(1 / fAmplitude);
                        }
                        if (eEase == Ease.OutElastic)
                        {
                            return (float)(fAmplitude * Math.Pow(2, -10 * t) * Math.Sin((t * fDuration - s) * TWO_PI / fPeriod) + 1);
                        }
                        t -= 1;
                        return (float)(-(fAmplitude * Math.Pow(2, 10 * t) * Math.Sin((t * fDuration - s) * TWO_PI / fPeriod)));
                    }
                default:
                    return -t * (t - 2);    // OutQuad
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static void DOKill(this Component target)
        {
            DOTween.Kill(target);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(target.alpha, 0, 0), v => target.alpha = v.x,
                new Vector3(endValue, 0, 0), duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => target.localScale, v => target.localScale = v,
                new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => target.localScale,
                v => target.localScale = new Vector3(v.x, target.localScale.y, target.localScale.z),
                new Vector3(endValue, 0, 0), duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => target.localScale,
                v => target.localScale = new Vector3(target.localScale.x, v.y, target.localScale.z),
                new Vector3(0, endValue, 0), duration);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(target.anchoredPosition.x, target.anchoredPosition.y, 0),
                v => target.anchoredPosition = new Vector2(v.x, v.y),
                new Vector3(endValue.x, endValue.y, 0), duration);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(target.anchoredPosition.x, 0, 0),
                v => target.anchoredPosition = new Vector2(v.x, target.anchoredPosition.y),
                new Vector3(endValue, 0, 0), duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(0, target.anchoredPosition.y, 0),
                v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, v.y),
                new Vector3(0, endValue, 0), duration);
        }
    }
}
