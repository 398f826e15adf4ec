// Stand-in for DOTween (DG.Tweening, not on NuGet): the shortcuts the scripts use. A tween really
// moves its value over the frames with its ease; UnityEngine.Player.Step ticks them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad,
        OutBack,
        InElastic,
        OutElastic,
    }

    public static class DOTween
    {
        private static List<Tween> s_kTweens = new List<Tween>();

        internal static void Add(Tween kTween)
        {
            s_kTweens.Add(kTween);
        }

        // every tween of that target stops where it is (or jumps to its end)
        internal static int Kill(object kTarget, bool bComplete)
        {
            int iCount = 0;
            foreach (Tween kTween in s_kTweens.ToArray())
            {
                if (!kTween.m_bKilled && ReferenceEquals(kTween.m_kTarget, kTarget))
                {
                    if (bComplete)
                    {
                        kTween.Complete();
                    }
                    kTween.m_bKilled = true;
                    iCount++;
                }
            }
            s_kTweens.RemoveAll(t => t.m_bKilled);
            return iCount;
        }

        internal static void Tick(float fDelta)
        {
            foreach (Tween kTween in s_kTweens.ToArray())
            {
                if (kTween.m_bKilled)
                {
                    continue;
                }
                // the target was destroyed: the tween goes with it
                UnityEngine.Object kUnityTarget = kTween.m_kTarget as UnityEngine.Object;
                if (!ReferenceEquals(kUnityTarget, null) && kUnityTarget == null)
                {
                    kTween.m_bKilled = true;
                    continue;
                }
                try
                {
                    kTween.Advance(fDelta);
                }
                catch (Exception kEx)
                {
                    kTween.m_bKilled = true;
                    Player.LogException("a tween", kEx);
                }
            }
            s_kTweens.RemoveAll(t => t.m_bKilled);
        }

        internal static void Clear()
        {
            s_kTweens.Clear();
        }
    }

    public abstract class Tween
    {
        internal object m_kTarget;
        internal bool m_bKilled;

        internal abstract void Advance(float fDelta);
        internal abstract void Complete();
    }

    // a tween over up to three floats (alpha, a position, a scale)
    public class Tweener : Tween
    {
        private readonly Func<Vector3> m_kGetter;
        private readonly Action<Vector3> m_kSetter;
        private Vector3 m_kStart;
        private Vector3 m_kEnd;
        private readonly float m_fDuration;
        private float m_fDelay;
        private float m_fElapsed;
        private bool m_bStarted;
        private bool m_bFrom;
        private Ease m_eEase = Ease.OutQuad;
        private float m_fAmplitude = 1.70158f;
        private float m_fPeriod = 0;
        private bool m_bIndependentUpdate;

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
            m_bFrom = true;
            m_bStarted = true;
            m_kStart = m_kEnd;
            m_kEnd = m_kGetter();
            m_kSetter(m_kStart);
            return this;
        }

        // no time scale here: kept only
        public Tweener SetUpdate(bool isIndependentUpdate)
        {
            m_bIndependentUpdate = isIndependentUpdate;
            return this;
        }

        internal override void Advance(float fDelta)
        {
            m_fElapsed += fDelta;
            if (m_fElapsed < m_fDelay)
            {
                return;
            }
            if (!m_bStarted)
            {
                m_bStarted = true;
                m_kStart = m_kGetter();
            }
            float fTime = m_fElapsed - m_fDelay;
            if (fTime >= m_fDuration)
            {
                Complete();
                m_bKilled = true;
                return;
            }
            float f = Evaluate(m_eEase, fTime, m_fDuration, m_fAmplitude, m_fPeriod);
            m_kSetter(new Vector3(
                m_kStart.x + (m_kEnd.x - m_kStart.x) * f,
                m_kStart.y + (m_kEnd.y - m_kStart.y) * f,
                m_kStart.z + (m_kEnd.z - m_kStart.z) * f));
        }

        internal override void Complete()
        {
            m_kSetter(m_kEnd);
        }

        // Penner's equations: 0 at the start, 1 at the end
        private static float Evaluate(Ease eEase, float fTime, float fDuration, float fAmplitude, float fPeriod)
        {
            const double TWO_PI = Math.PI * 2;
            float t = fTime / fDuration;
            switch (eEase)
            {
                case Ease.Linear:
                    return t;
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
                        if (t >= 1)
                        {
                            return 1;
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
                    return -t * (t - 2);    // OutQuad, DOTween's default
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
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

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, () => new Vector3(target.anchoredPosition.x, target.anchoredPosition.y, 0),
                v => target.anchoredPosition = new Vector2(v.x, v.y),
                new Vector3(endValue.x, endValue.y, 0), duration);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, () => new Vector3(target.anchoredPosition.x, 0, 0),
                v => target.anchoredPosition = new Vector2(v.x, target.anchoredPosition.y),
                new Vector3(endValue, 0, 0), duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, () => new Vector3(0, target.anchoredPosition.y, 0),
                v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, v.y),
                new Vector3(0, endValue, 0), duration);
        }
    }
}
