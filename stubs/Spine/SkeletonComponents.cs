// Stand-in for spine-unity (Spine.Unity): the skeleton data asset and the SkeletonAnimation and
// SkeletonGraphic components, whose animation state advances on game time in Update.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    /// <summary>A placeholder asset: every animation it is asked for lasts SkeletonData.AnimationDuration.</summary>
    public class SkeletonDataAsset : ScriptableObject
    {
        [NonSerialized]
        private SkeletonData skeletonData;

        public SkeletonData GetSkeletonData(bool quiet)
        {
            return skeletonData ?? (skeletonData = new SkeletonData());
        }
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;

        [NonSerialized]
        public Skeleton skeleton = new Skeleton();
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        private AnimationState state;

        public AnimationState AnimationState
        {
            get { return state ?? (state = new AnimationState(skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : null)); }
        }

        private void Update()
        {
            state?.Update(Time.deltaTime);
        }
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        private AnimationState state;
        private Skeleton skeleton;

        public AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return state;
            }
        }

        public Skeleton Skeleton
        {
            get
            {
                Initialize(false);
                return skeleton;
            }
        }

        /// <summary>Builds the skeleton and its animation state from the data asset (again, when `overwrite`).</summary>
        public void Initialize(bool overwrite)
        {
            if (overwrite || state == null)
            {
                state = new AnimationState(skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : null);
                skeleton = new Skeleton();
            }
        }

        public void Clear()
        {
            state = null;
            skeleton = null;
        }

        private void Update()
        {
            Update(Time.deltaTime);
        }

        public void Update(float deltaTime)
        {
            state?.Update(deltaTime);
        }

        /// <summary>Spine rebuilds the mesh here; headless there is no mesh.</summary>
        public void LateUpdate()
        {
        }
    }

    public static class SkeletonExtensions
    {
        public static Color GetColor(this Skeleton s)
        {
            return new Color(s.r, s.g, s.b, s.a);
        }

        public static void SetColor(this Skeleton skeleton, Color color)
        {
            skeleton.r = color.r;
            skeleton.g = color.g;
            skeleton.b = color.b;
            skeleton.a = color.a;
        }
    }
}
