// Stand-in for DOTween's TweenSettingsExtensions (DG.Tweening): building sequences and setting up tweens.
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(s.duration, t, null);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.Add(s.duration, null, callback);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.duration += interval;
            return s;
        }

        public static Sequence Insert(this Sequence s, float insertionTime, Tween tween)
        {
            s.Add(insertionTime, tween, null);
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            s.Add(atPosition, null, callback);
            return s;
        }

        /// <summary>The tween starts at its end value, set at once, and goes to the present value.</summary>
        public static T From<T>(this T t) where T : Tweener
        {
            t.SwapToFrom();
            return t;
        }

        /// <summary>The tween starts at `fromValue`, set at once.</summary>
        public static TweenerCore<T> From<T>(this TweenerCore<T> t, T fromValue)
        {
            return t.From(fromValue);
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>Every tween here is killed when it completes.</summary>
        public static T SetAutoKill<T>(this T t) where T : Tween
        {
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            t.isRelative = isRelative;
            return t;
        }

        public static T SetSpeedBased<T>(this T t) where T : Tween
        {
            t.isSpeedBased = true;
            return t;
        }
    }
}
