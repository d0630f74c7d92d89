// Stand-in for DOTween's TweenerCore (DG.Tweening.Core): a tween of one value read and written through
// a getter and a setter, from its start value to its end value along an ease curve.
using System;

namespace DG.Tweening.Core
{
    public class TweenerCore<T> : Tweener
    {
        private readonly Func<T> getter;
        private readonly Action<T> setter;
        private readonly Func<T, T, float, T> interpolate;
        private readonly Func<T, T, T> add;
        private readonly Func<T, T, float> distance;
        private T startValue;
        private T endValue;
        private bool hasStartValue;

        /// <param name="interpolate">The value at a fraction of the way (the fraction may leave 0..1 with OutBack).</param>
        /// <param name="add">How a relative end value is added to the start value.</param>
        /// <param name="distance">How far apart two values are, for speed-based tweens and path lengths.</param>
        internal TweenerCore(UnityEngine.Object target, Func<T> getter, Action<T> setter, T endValue, float duration,
            Func<T, T, float, T> interpolate, Func<T, T, T> add, Func<T, T, float> distance)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.interpolate = interpolate;
            this.add = add;
            this.distance = distance;
        }

        internal override void Startup()
        {
            if (!hasStartValue)
            {
                startValue = getter();
                if (isRelative)
                {
                    endValue = add(startValue, endValue);
                }
            }
            if (isSpeedBased)
            {
                // The duration given was a speed in units per second.
                duration = distance(startValue, endValue) / duration;
            }
        }

        internal override void Render(float position)
        {
            setter(position >= duration ? endValue : interpolate(startValue, endValue, Evaluate(ease, position / duration)));
        }

        internal override void SwapToFrom()
        {
            From(endValue);
        }

        internal TweenerCore<T> From(T fromValue)
        {
            T present = getter();
            startValue = fromValue;
            endValue = present;
            hasStartValue = true;
            setter(fromValue);
            return this;
        }

        internal override float Length()
        {
            return distance(startValue, endValue);
        }

        private static float Evaluate(Ease ease, float fraction)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return fraction;
                case Ease.InSine:
                    return 1f - (float)Math.Cos(fraction * Math.PI / 2);
                case Ease.OutBack:
                    const float overshoot = 1.70158f;
                    return 1f + (overshoot + 1f) * (fraction - 1f) * (fraction - 1f) * (fraction - 1f) + overshoot * (fraction - 1f) * (fraction - 1f);
                case Ease.OutQuart:
                    return 1f - (1f - fraction) * (1f - fraction) * (1f - fraction) * (1f - fraction);
                default:
                    return 1f - (1f - fraction) * (1f - fraction);
            }
        }
    }
}
