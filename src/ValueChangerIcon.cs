/*
 * Switches a Spine card icon between looping red and black animations on track 0, can turn it
 * upside down, and dims or restores its alpha.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class ValueChangerIcon : MonoBehaviour
{
    public SkeletonAnimation skeleton;
    public string redCardAnimation;
    public string blackCardAnimation;
    public void SetAnimationToRed()
    {
        skeleton.AnimationState.SetAnimation(0, redCardAnimation, true);
    }
    public void SetAnimationToBlack()
    {
        skeleton.AnimationState.SetAnimation(0, blackCardAnimation, true);
    }
    public void SetDirection(bool isDownward)
    {
        // The rotation adds to the current one, so a second downward call turns it back; false
        // leaves the rotation unchanged.
        if (isDownward) this.transform.Rotate(0, 0, 180);
    }
    public void ObscureCard(bool isObscured)
    {
        Color newColor = skeleton.skeleton.GetColor();
        // Only alpha changes; the existing tint's RGB is kept.
        skeleton.skeleton.SetColor(isObscured ? new Color(newColor.r, newColor.g, newColor.b, CardPresenter.obscurityValue) : new Color(newColor.r, newColor.g, newColor.b, 1));
    }
}
