// Stand-in for the DOTween tweening plug-in (DG.Tweening): the shortcuts the game calls (DOAnchorPos,
// DOFade, DOColor, DOScale, DOKill) and their settings (SetDelay, SetUpdate, SetEase, OnComplete,
// OnStepComplete). Tweens start on the next frame, run in the frame loop on game or unscaled time,
// and their callbacks fire; a tween whose target is destroyed is dropped.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these six eases exist here; the library's Ease enum has many more, such as InSine,
    /// OutBack and Flash.
    /// </summary>
    public enum Ease
    {
        Unset,
        Linear,
        OutQuad,
        InOutCubic,
        OutExpo,
        OutBounce
    }

    /// <summary>
    /// The library's Kill, Complete and Pause calls on a tween are absent here, so a tween stops
    /// only by finishing or through DOKill on its target.
    /// </summary>
    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration;
        internal float delay;
        internal bool unscaled;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal TweenCallback onStepComplete;
        internal Func<Action<float>> begin;
        internal Action<float> apply;
        internal float elapsed;
        internal bool killed;
    }

    public class Tweener : Tween
    {
    }

    internal static class TweenManager
    {
        private static readonly List<Tween> s_Tweens = new List<Tween>();

        static TweenManager()
        {
            Engine.LateTick += Tick;
        }

        internal static Tweener Add(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            Tweener t = new Tweener { target = target, duration = duration, begin = begin };
            s_Tweens.Add(t);
            return t;
        }

        internal static int Kill(UnityEngine.Object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (t.killed || !ReferenceEquals(t.target, target))
                    continue;
                n++;
                t.killed = true;
                s_Tweens.Remove(t);
                if (complete)
                {
                    (t.apply ?? t.begin())(1f);
                    Finish(t);
                }
            }
            return n;
        }

        private static void Tick()
        {
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (t.killed)
                    continue;
                if (t.target == null)
                {
                    t.killed = true;
                    s_Tweens.Remove(t);
                    continue;
                }
                t.elapsed += t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                if (t.elapsed < t.delay)
                    continue;
                // The start value is taken when the delay ends.
                if (t.apply == null)
                    t.apply = t.begin();
                float k = t.duration <= 0 ? 1f : Mathf.Clamp01((t.elapsed - t.delay) / t.duration);
                t.apply(Evaluate(t.ease, k));
                if (k >= 1f)
                {
                    t.killed = true;
                    s_Tweens.Remove(t);
                    Finish(t);
                }
            }
        }

        private static void Finish(Tween t)
        {
            if (t.onStepComplete != null)
                t.onStepComplete();
            if (t.onComplete != null)
                t.onComplete();
        }

        internal static float Evaluate(Ease ease, float k)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return k;
                case Ease.InOutCubic:
                    return k < 0.5f ? 4 * k * k * k : 1 - Mathf.Pow(-2 * k + 2, 3) / 2;
                case Ease.OutExpo:
                    return k >= 1f ? 1f : 1 - Mathf.Pow(2, -10 * k);
                case Ease.OutBounce:
                    const float n = 7.5625f, d = 2.75f;
                    if (k < 1 / d)
                        return n * k * k;
                    if (k < 2 / d)
                        return n * (k -= 1.5f / d) * k + 0.75f;
                    if (k < 2.5 / d)
                        return n * (k -= 2.25f / d) * k + 0.9375f;
                    return n * (k -= 2.625f / d) * k + 0.984375f;
                default:
                    return 1 - (1 - k) * (1 - k);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }

        /// <summary>true runs on unscaled time.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        /// <summary>A tween without loops completes one step, just before it completes.</summary>
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return TweenManager.Add(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return k => target.localScale = Vector3.Lerp(from, endValue, k);
            });
        }

        /// <summary>
        /// snapping is ignored here, so positions keep their fractions; in DOTween, true rounds
        /// each value to a whole number.
        /// </summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return TweenManager.Add(target, duration, () =>
            {
                Vector2 from = target.anchoredPosition;
                return k => target.anchoredPosition = from + (endValue - from) * k;
            });
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return TweenManager.Add(target, duration, () =>
            {
                Color from = target.color;
                return k => target.color = new Color(from.r, from.g, from.b, from.a + (endValue - from.a) * k);
            });
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return TweenManager.Add(target, duration, () =>
            {
                float from = target.alpha;
                return k => target.alpha = from + (endValue - from) * k;
            });
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return TweenManager.Add(target, duration, () =>
            {
                Color from = target.color;
                return k => target.color = Color.Lerp(from, endValue, k);
            });
        }

        /// <summary>Stops the target's tweens where they are; with complete, they jump to their end and call back.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.Kill(target, complete);
        }
    }
}
