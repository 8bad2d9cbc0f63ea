// Stand-in for the DOTween package (DG.Tweening): tweens run each frame on scaled game time,
// take their start value when they start (after any delay), ease, end exactly on the end value
// and then call OnComplete. A tween whose target is destroyed stops.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    /// <summary>
    /// This stub knows only five eases, while DOTween has many more, such as InOutSine or
    /// OutBounce.
    /// </summary>
    public enum Ease { Unset, Linear, InQuart, OutQuad, OutBack }

    /// <summary>
    /// Empty here, while DOTween's LogBehaviour has Default, Verbose and ErrorsOnly.
    /// </summary>
    public enum LogBehaviour { }

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal Action begin;
        internal Action<float> apply;
        internal bool started, active = true;
    }

    public class Tweener : Tween
    {
    }

    public static class DOTween
    {
        private static readonly List<Tween> running = new List<Tween>();
        private static bool hooked;

        /// <summary>
        /// Every argument is ignored and only the update hook is set up, whereas DOTween applies
        /// the recycling, safe mode and log settings.
        /// </summary>
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            Hook();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = 0f;
            return Add(null, duration, () => start = getter(), t => setter(Mathf.LerpUnclamped(start, endValue, t)));
        }

        internal static Tweener Add(UnityEngine.Object target, float duration, Action begin, Action<float> apply)
        {
            Hook();
            var tween = new Tweener { target = target, duration = duration, begin = begin, apply = apply };
            running.Add(tween);
            return tween;
        }

        private static void Hook()
        {
            if (hooked)
                return;
            hooked = true;
            EngineLoop.AfterUpdate += () => Update(Time.deltaTime);
        }

        private static void Update(float dt)
        {
            foreach (Tween tween in running.ToArray())
            {
                if (!tween.active || (!(tween.target is null) && tween.target == null))
                {
                    running.Remove(tween);
                    continue;
                }
                tween.elapsed += dt;
                if (tween.elapsed < tween.delay)
                    continue;
                if (!tween.started)
                {
                    tween.started = true;
                    tween.begin();
                }
                float t = tween.duration <= 0f ? 1f : Mathf.Clamp01((tween.elapsed - tween.delay) / tween.duration);
                tween.apply(t >= 1f ? 1f : Evaluate(tween.ease, t));
                if (t >= 1f)
                {
                    tween.active = false;
                    running.Remove(tween);
                    tween.onComplete?.Invoke();
                }
            }
        }

        private static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InQuart:
                    return t * t * t * t;
                case Ease.OutBack:
                    const float s = 1.70158f;
                    t -= 1f;
                    return t * t * ((s + 1f) * t + s) + 1f;
                default:
                    return -t * (t - 2f);
            }
        }
    }

    public static class TweenExtensions
    {
        /// <summary>
        /// Kill here takes no complete argument, unlike DOTween's Kill(bool complete = false).
        /// </summary>
        public static void Kill(this Tween t)
        {
            t.active = false;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease == Ease.Unset ? Ease.OutQuad : ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// snapping is ignored here and in the other move shortcuts, while DOTween rounds the
        /// values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = Vector3.zero;
            return DOTween.Add(target, duration, () => start = target.position, t => target.position = start + (endValue - start) * t);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOMoveAxis(target, endValue, duration, 0);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOMoveAxis(target, endValue, duration, 1);
        }

        private static Tweener DOMoveAxis(Transform target, float endValue, float duration, int axis)
        {
            float start = 0f;
            return DOTween.Add(target, duration, () => start = axis == 0 ? target.position.x : target.position.y, t =>
            {
                Vector3 p = target.position;
                if (axis == 0)
                    p.x = Mathf.LerpUnclamped(start, endValue, t);
                else
                    p.y = Mathf.LerpUnclamped(start, endValue, t);
                target.position = p;
            });
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float start = 0f;
            return DOTween.Add(target, duration, () => start = target.localPosition.x, t => target.localPosition.x = Mathf.LerpUnclamped(start, endValue, t));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float start = 0f;
            return DOTween.Add(target, duration, () => start = target.localPosition.y, t => target.localPosition.y = Mathf.LerpUnclamped(start, endValue, t));
        }

        /// <summary>Shakes the scale by punch, dying out over the duration, and returns it to where it was.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 start = Vector3.one;
            Tweener tween = DOTween.Add(target, duration, () => start = target.localScale, t =>
                target.localScale = t >= 1f ? start : start + punch * (Mathf.Sin(t * Mathf.PI * vibrato) * (1f - t) * elasticity));
            return tween.SetEase(Ease.Linear);
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            Color start = Color.white;
            return DOTween.Add(target, duration, () => start = target.color, t => target.color = Color.LerpUnclamped(start, endValue, t));
        }
    }
}
