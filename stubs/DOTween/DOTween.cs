// Stand-in for DOTween (DG.Tweening): tweens advanced on UnityEngine.Engine.Frame, dropped when their target is destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these two eases exist in this stub, whereas DOTween has many more.
    /// </summary>
    public enum Ease { Linear, OutQuad }

    public class Tween
    {
        static readonly List<Tween> all = new List<Tween>();
        readonly Component target;
        readonly Action begin;
        readonly Action<float> apply;
        readonly float duration;
        internal int loops = 1;
        internal bool unscaled, autoKill = true;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        float elapsed;
        bool started, done;

        // begin, when given, captures the start value on the first step.
        internal Tween(Component target, float duration, Action begin, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
            all.Add(this);
            Engine.Frame -= Step;
            Engine.Frame += Step;
        }

        static void Step()
        {
            foreach (var t in all.ToArray())
                t.Advance();
        }

        void Advance()
        {
            if (done || !all.Contains(this))
                return;
            if (target == null)
            {
                all.Remove(this);
                return;
            }
            if (!started)
            {
                started = true;
                begin?.Invoke();
            }
            elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            if (loops >= 0 && elapsed >= duration * Math.Max(loops, 1))
            {
                apply(1);
                done = true;
                if (autoKill)
                    all.Remove(this);
                onComplete?.Invoke();
                return;
            }
            float p = elapsed % duration / duration;
            apply(ease == Ease.Linear ? p : p * (2 - p));
        }

        internal static int Kill(Component target) => all.RemoveAll(t => ReferenceEquals(t.target, target));
    }

    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float e) => e >= 1 ? b : a + (b - a) * e;

        /// <summary>
        /// Returns a plain Tween here, whereas DOTween's DOJump gives a Sequence.
        /// </summary>
        public static Tween DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            Vector3 s = default;
            return new Tween(target, duration, () => s = target.position, e =>
            {
                float f = e >= 1 ? 0 : e * numJumps % 1;
                target.position = Lerp(s, endValue, e) + Vector3.up * (jumpPower * 4 * f * (1 - f));
            });
        }

        public static Tween DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 s = default, end = new Vector3(endValue, endValue, endValue);
            return new Tween(target, duration, () => s = target.localScale, e => target.localScale = Lerp(s, end, e));
        }

        public static Tween DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 s = default;
            return new Tween(target, duration, () => s = target.localPosition, e => target.localPosition = Lerp(s, endValue, e));
        }

        public static Tween DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            Vector3 moved = Vector3.zero;
            return new Tween(target, duration, null, e =>
            {
                Vector3 now = Lerp(Vector3.zero, byValue, e);
                target.localPosition += now - moved;
                moved = now;
            });
        }

        public static Tween DOText(this Text target, string endValue, float duration)
        {
            return new Tween(target, duration, null, e => target.text = endValue.Substring(0, e >= 1 ? endValue.Length : (int)(endValue.Length * e)));
        }

        /// <summary>
        /// DOTween's DOKill also takes an optional complete flag that first sends tweens to their
        /// end; this stub only removes them and returns how many.
        /// </summary>
        public static int DOKill(this Component target) => Tween.Kill(target);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }

        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }
}
