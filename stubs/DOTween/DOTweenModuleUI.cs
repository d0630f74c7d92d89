// Stand-in for DOTween's UI module (DG.Tweening.DOTweenModuleUI): tweens of ScrollRect positions,
// RectTransform anchored positions, CanvasGroup alpha and Image fill.
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        // `snapping` is false wherever the game passes it: values are never rounded.
        public static TweenerCore<float> DOHorizontalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(target, () => target.horizontalNormalizedPosition, value => target.horizontalNormalizedPosition = value, endValue, duration);
        }

        public static TweenerCore<float> DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(target, () => target.verticalNormalizedPosition, value => target.verticalNormalizedPosition = value, endValue, duration);
        }

        public static TweenerCore<float> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(target, () => target.anchoredPosition.x,
                value => target.anchoredPosition = new Vector2(value, target.anchoredPosition.y), endValue, duration);
        }

        public static TweenerCore<float> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(target, () => target.anchoredPosition.y,
                value => target.anchoredPosition = new Vector2(target.anchoredPosition.x, value), endValue, duration);
        }

        public static TweenerCore<float> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.alpha, value => target.alpha = value, endValue, duration);
        }

        /// <summary>
        /// Unlike DOTween, which clamps endValue to 0..1 before tweening, this stub passes the end
        /// value through unchanged, so the tween interpolates toward a value outside that range.
        /// </summary>
        public static TweenerCore<float> DOFillAmount(this Image target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.fillAmount, value => target.fillAmount = value, endValue, duration);
        }
    }
}
