// Stand-in for DOTween's DOTween class (DG.Tweening): creates sequences and keeps every playing tween,
// advanced each frame by Time.deltaTime from a hidden DontDestroyOnLoad updater.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenComponent updater;

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        /// <summary>
        /// Tweens play from the frame they are made in. The updater is made on the first tween and made
        /// again when it was destroyed (Headless.Reset), leaving the tweens of before behind.
        /// </summary>
        internal static void Add(Tween tween)
        {
            if (updater == null)
            {
                tweens.Clear();
                var updaterObject = new GameObject("[DOTween]");
                updaterObject.hideFlags = HideFlags.HideAndDontSave;
                UnityEngine.Object.DontDestroyOnLoad(updaterObject);
                updater = updaterObject.AddComponent<DOTweenComponent>();
            }
            tweens.Add(tween);
        }

        /// <summary>Tweens made during this update start in the next one; completed tweens are dropped (auto-kill).</summary>
        internal static void Update(float deltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.isSequenced || tween.isComplete)
                {
                    continue;
                }
                if (tween.IsTargetDestroyed())
                {
                    tweens.Remove(tween);
                    continue;
                }
                tween.Update(deltaTime);
            }
            tweens.RemoveAll(tween => tween.isSequenced || tween.isComplete);
        }

        internal static TweenerCore<float> To(UnityEngine.Object target, Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float>(target, getter, setter, endValue, duration,
                (start, end, fraction) => start + (end - start) * fraction, (start, change) => start + change, (start, end) => Math.Abs(end - start));
        }

        internal static TweenerCore<Vector3> To(UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration,
            Func<Vector3, Vector3, float, Vector3> interpolate = null, Func<Vector3, Vector3, float> distance = null)
        {
            return new TweenerCore<Vector3>(target, getter, setter, endValue, duration,
                interpolate ?? ((start, end, fraction) => start + (end - start) * fraction), (start, change) => start + change, distance ?? Vector3.Distance);
        }
    }

    internal class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}
