/*
 * Shows one lock's required-card sprite and plays its Spine explosion. The owner passes a config
 * and a callback to Setup, and ExecuteCallBack hands the icon back to that owner.
 */
using Spine;
using Spine.Unity;
using DG.Tweening;
using UnityEngine;

public class LockItemIcon : MonoBehaviour {
    public SpriteRenderer requiredCardImage;
    public SkeletonAnimation lockSpine;
    public string explosionAnimationName;
    public int index;
    
    private LockCloudConfig.Lock lockConfig;
    private System.Action<LockItemIcon> callback;

    public LockItemIcon Setup(LockCloudConfig.Lock lockConfig, System.Action<LockItemIcon> callback) {
        this.lockConfig = lockConfig;
        this.callback = callback;
        requiredCardImage.sprite = lockConfig.requiredSprite;
        return this;
    }

    public bool DoesOpenThisLock(Card card) {
        return lockConfig.IsSatisfied(card);
    }
    
    /// <summary>
    /// Reads the length from skeleton data by animation name, so it is known before the animation
    /// plays.
    /// </summary>
    public float ExplosionDuration() {
        return lockSpine.skeletonDataAsset.GetSkeletonData(false).FindAnimation(explosionAnimationName).Duration;
    }

    public void PlayExplosionAnimation(System.Action onFinished) {
        // Plays once on track 0; the check limits onFinished to completions of this animation on
        // that track.
        lockSpine.AnimationState.SetAnimation(0, explosionAnimationName, false).Complete += (trackEntry) => {
            if (trackEntry.TrackIndex == 0 && trackEntry.Animation.Name == explosionAnimationName) {
                onFinished();
            }
        };
        requiredCardImage.DOFade(0f, 0.1f);
    }

    public void ExecuteCallBack() {
        callback?.Invoke(this);
    }

    public LockCloudConfig.Lock Config() {
        return lockConfig;
    }
}
