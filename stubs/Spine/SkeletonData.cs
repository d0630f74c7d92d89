// Stand-in for the Spine runtime's SkeletonData and Skeleton (Spine): a placeholder skeleton whose every
// named animation lasts a fixed time, and a skeleton that keeps its tint colour.
using System.Collections.Generic;

namespace Spine
{
    public class SkeletonData
    {
        /// <summary>How long every animation of a placeholder skeleton lasts, in seconds.</summary>
        internal const float AnimationDuration = 1f;

        private readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();

        public Animation FindAnimation(string animationName)
        {
            if (!animations.TryGetValue(animationName, out Animation animation))
            {
                animation = new Animation(animationName, AnimationDuration);
                animations.Add(animationName, animation);
            }
            return animation;
        }
    }

    public class Skeleton
    {
        internal float r = 1, g = 1, b = 1, a = 1;
    }
}
