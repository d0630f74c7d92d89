// Stand-in for DOTween's TweenExtensions (DG.Tweening): controlling and querying a tween.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        /// <summary>Tweens play from the moment they are made and are never paused here.</summary>
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        /// <summary>Takes the start values now, so that PathLength is known before the first update.</summary>
        public static void ForceInit(this Tween t)
        {
            t.Init();
        }

        public static float PathLength(this Tween t)
        {
            return ((Tweener)t).Length();
        }
    }
}
