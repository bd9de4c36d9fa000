// Stands in for DOTween: value tweens and sequences, advanced by the frame step on scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();
    public delegate float EaseFunction(float time, float duration, float overshootOrAmplitude, float period);

    /// <summary>
    /// Holds only two of DOTween's many ease types.
    /// </summary>
    public enum Ease { OutQuad, OutCubic }

    public abstract class Tween
    {
        internal float duration, position;
        internal int loops = 1, completedLoops;
        internal bool started, fresh = true, killed, relative;
        internal Ease ease = Ease.OutQuad;
        internal EaseFunction customEase;

        /// <summary>Takes the start values; a tween in a sequence starts when the sequence reaches it.</summary>
        internal virtual void Begin() => started = true;

        /// <summary>Shows the state at 'to' within one loop; a sequence also runs what lies in (from, to].</summary>
        internal abstract void Render(float from, float to);

        internal float Eased(float t)
        {
            if (duration <= 0) return 1;
            if (customEase != null) return customEase(t, duration, 1.70158f, 0);
            float x = Mathf.Clamp01(t / duration);
            return ease == Ease.OutCubic ? 1 - MathF.Pow(1 - x, 3) : 1 - (1 - x) * (1 - x);
        }

        /// <summary>Moves a playing top-level tween on by dt, through its loops.</summary>
        internal void Advance(float dt)
        {
            if (!started) Begin();
            float remaining = dt;
            while (!killed)
            {
                float to = position + remaining;
                if (to < duration)
                {
                    Render(fresh ? -1 : position, to);
                    (position, fresh) = (to, false);
                    return;
                }
                Render(fresh ? -1 : position, duration);
                (position, fresh, remaining) = (duration, false, to - duration);
                // A loop count of -1 ends the tween after its first pass here, since 1 >= -1,
                // while in DOTween -1 means looping forever.
                if (++completedLoops >= loops || duration <= 0)
                {
                    killed = true;
                    return;
                }
                (position, fresh) = (0, true);
            }
        }
    }

    public abstract class Tweener : Tween { }

    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly T endValue;
        private readonly Func<T, T, float, T> lerp;
        private readonly Func<T, T, T> add;
        private T start, end;

        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            (this.getter, this.setter, this.endValue, this.duration, this.lerp, this.add) = (getter, setter, endValue, duration, lerp, add);
            DOTween.playing.Add(this);
        }

        /// <summary>A relative tween ends at its start value plus the given value.</summary>
        internal override void Begin()
        {
            base.Begin();
            start = getter();
            end = relative ? add(start, endValue) : endValue;
        }

        internal override void Render(float from, float to) => setter(lerp(start, end, Eased(to)));
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(float at, Tween tween, TweenCallback callback)> items = new List<(float, Tween, TweenCallback)>();
        internal float lastInsert;

        internal Sequence() => DOTween.playing.Add(this);

        internal void Insert(float at, Tween tween, TweenCallback callback, bool setLast)
        {
            if (tween != null)
            {
                DOTween.playing.Remove(tween);
                duration = Math.Max(duration, at + tween.duration);
            }
            if (setLast) lastInsert = at;
            items.Add((at, tween, callback));
            items.Sort((a, b) => a.at.CompareTo(b.at));
        }

        /// <summary>Runs the callbacks passed and the tweens reached, in time order.</summary>
        internal override void Render(float from, float to)
        {
            foreach (var (at, tween, callback) in items.ToArray())
            {
                float localFrom = from - at, localTo = to - at;
                if (callback != null)
                {
                    if (localFrom < 0 && localTo >= 0) callback();
                    continue;
                }
                if (localTo < 0 || (tween.started && localFrom >= tween.duration)) continue;
                if (!tween.started) tween.Begin();
                tween.Render(localFrom, Math.Min(localTo, tween.duration));
            }
        }
    }

    public static class DOTween
    {
        /// <summary>
        /// Tweens listed here move only when Step is called, while DOTween advances its tweens by
        /// itself every frame.
        /// </summary>
        internal static readonly List<Tween> playing = new List<Tween>();

        public static Sequence Sequence() => new DG.Tweening.Sequence();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            new ValueTweener<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);

        /// <summary>Ints are rounded at each step.</summary>
        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            new ValueTweener<int>(getter, setter, endValue, duration, (a, b, t) => (int)MathF.Round(a + (b - a) * t), (a, b) => a + b);

        internal static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) =>
            new ValueTweener<Vector2>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);

        /// <summary>An exception in a setter or callback is logged and kills that tween, as DOTween's safe mode does.</summary>
        internal static void Step(float dt)
        {
            foreach (var tween in playing.ToArray())
            {
                if (tween.killed) continue;
                try { tween.Advance(dt); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    tween.killed = true;
                }
            }
            playing.RemoveAll(t => t.killed);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Insert(s.duration, t, null, true);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s.Insert(s.lastInsert, t, null, false);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.Insert(s.duration, null, callback, false);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.duration += interval;
            return s;
        }

        public static T SetRelative<T>(this T t) where T : Tween
        {
            t.relative = true;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            (t.ease, t.customEase) = (ease, null);
            return t;
        }

        public static T SetEase<T>(this T t, EaseFunction customEase) where T : Tween
        {
            t.customEase = customEase;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static bool IsPlaying(this Tween t) => !t.killed;

        /// <summary>Jumps to the end: final values and every callback passed on the way.</summary>
        public static void Complete(this Tween t)
        {
            if (t.killed) return;
            if (!t.started) t.Begin();
            t.Render(t.fresh ? -1 : t.position, t.duration);
            t.killed = true;
        }

        public static void Kill(this Tween t) => t.killed = true;
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration);

        /// <summary>The game never snaps (passes false).</summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping) =>
            DOTween.To(() => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration);
    }
}
