// Stand-in for DOTween's sprite module (DG.Tweening.DOTweenModuleSprite): the alpha of a SpriteRenderer's colour.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenModuleSprite
    {
        public static TweenerCore<float> DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.color.a, value =>
            {
                Color color = target.color;
                color.a = value;
                target.color = color;
            }, endValue, duration);
        }
    }
}
