/*
 * Drives a tutorial character drawn with Spine's SkeletonGraphic. Enabling or disabling toggles
 * the character's GameObject, and each SetTo method plays one of four inspector-named animations
 * through a single helper.
 */
using Spine.Unity;
using UnityEngine;

namespace Raltevo.Presentation.Tutorial
{
    public class TutorialCharacterIcon : MonoBehaviour
    {
        [SerializeField] private SkeletonGraphic character;
        [SerializeField] private string likeAnimationName;
        [SerializeField] private string eyebrowAnimationName;
        [SerializeField] private string fingerAnimationName;
        [SerializeField] private string thinkingAnimationName;

        public void EnableCharacter()
        {
            character.gameObject.SetActive(true);
        }

        public void DisableCharacter()
        {
            character.gameObject.SetActive(false);
        }

        public void SetToLikeAnimation()
        {
            SetCharacterAnimationTo(likeAnimationName);
        }
        
        public void SetToEyebrowAnimation()
        {
            SetCharacterAnimationTo(eyebrowAnimationName);
        }

        public void SetToFingerAnimation()
        {
            SetCharacterAnimationTo(fingerAnimationName);
        }

        public void SetToThinkingAnimation()
        {
            SetCharacterAnimationTo(thinkingAnimationName);
        }

        private void SetCharacterAnimationTo(string animationName)
        {
            // Uses track 0 with loop set to true: each call replaces whatever runs on that track
            // and keeps the new animation repeating until something else sets the track.
            character.AnimationState.SetAnimation(0,animationName,true);
        }
    }
}
