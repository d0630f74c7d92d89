/*
 * Shows a bird card's remaining-flower count and drives its Spine animations from the card's
 * collectedFlowers value. Init must run first, because every other method reads the stored card. A
 * looping idle animation plays on track 1, and a one-shot reaction for the current count is
 * layered on track 2. CollectFlower and UndoCollectFlower only re-read the card, so the caller
 * changes the count before calling them.
 */
using System;
using DG.Tweening;
using RTLTMPro;
using Spine;
using Spine.Unity;
using UnityEngine;

public class BirdIcon : MonoBehaviour {
  public RTLTextMeshPro3D numberLabel;
  public Transform flowerDestination;
  public SkeletonAnimation skeleton;

  public string idleAnimation;
  public string firstFlowerAnimation;
  public string secondFlowerAnimation;
  public string thirdFlowerAnimation;
  public string restOfFlowersAnimation;
  public string exitTakeOffAnimation;
  public string exitAnimation;

  const int IDLE_ANIMATION_INDEX = 1;
  const int ACTION_ANIMATION_INDEX = 2;
  
  BirdCard card;

  public void Init(BirdCard card) {
    this.card = card;

    UpdateFlowerNumberLabel();
    
    skeleton.AnimationState.SetAnimation(IDLE_ANIMATION_INDEX, idleAnimation, true);    
    UpdateAnimation();
  }

  /// <summary>
  /// An empty name means no flowers are collected yet, so track 2 is cleared with zero mix time
  /// instead of receiving an animation.
  /// </summary>
  void UpdateAnimation() {
    var targetAnimationName = TargetAnimationName();
    
    if (targetAnimationName.Length == 0) {
      skeleton.AnimationState.SetEmptyAnimation(ACTION_ANIMATION_INDEX, 0);
      return;
    }
    
    skeleton.AnimationState.SetAnimation(ACTION_ANIMATION_INDEX, targetAnimationName, false);
  }
  
  public void CollectFlower() {
    UpdateFlowerNumberLabel();
    UpdateAnimation();
  }

  public void UndoCollectFlower() {
    UpdateFlowerNumberLabel();
    UpdateAnimation();
  }

  /// <summary>
  /// Counts 1 to 3 each get their own animation; 4 or more, and any negative count, fall through to
  /// the default.
  /// </summary>
  string TargetAnimationName() {
    switch (card.collectedFlowers) {
      case 0: return string.Empty ;
      case 1: return firstFlowerAnimation;
      case 2: return secondFlowerAnimation;
      case 3: return thirdFlowerAnimation;
      default: return restOfFlowersAnimation;
    }
  }

  public void FlyOut(Action onComplete) {
    // This local hides the component's own transform, so every tween below moves the parent card
    // presenter, not this icon.
    var transform = GetComponentInParent<CardPresenter>().transform;
    
    // All tracks are cleared, the take-off plays once and the looping exit is queued behind it.
    // The card rises 0.3 after a 0.5 s delay, then slides to x = -15 over 2 s, and onComplete
    // fires when the slide ends.
    skeleton.AnimationState.SetEmptyAnimations(0);
    skeleton.AnimationState.SetAnimation(IDLE_ANIMATION_INDEX, exitTakeOffAnimation, false);
    transform.DOMoveY(0.3f, 0.1f).SetRelative().SetDelay(0.5f);
    skeleton.AnimationState.AddAnimation(IDLE_ANIMATION_INDEX, exitAnimation, true, 0);
    transform.DOMoveX(-15, 2).SetEase(Ease.Linear).OnComplete(() => {
      onComplete();
    });
    
    // Endless bob of 0.1 down then 0.1 up, about 0.67 s per cycle, playing on top of the slide.
    Sequence sequence = DOTween.Sequence();
    sequence.SetLoops(-1);
    sequence.Append(transform.DOMoveY(-0.1f, 0.33325f).SetRelative());
    sequence.Append(transform.DOMoveY(0.1f, 0.33325f).SetRelative());
    sequence.Play();
  }

  void UpdateFlowerNumberLabel() {
    // For example, requiredFlowers 5 and collectedFlowers 2 shows "3". Only a result of exactly
    // zero hides the label.
    var flowerCount = card.requiredFlowers - card.collectedFlowers;
    if (flowerCount == 0) {
      numberLabel.gameObject.SetActive(false);
      return;
    }

    numberLabel.text = flowerCount.ToString();

    if (!numberLabel.gameObject.activeSelf) {
      numberLabel.gameObject.SetActive(true);
    }
  }
  
  public void ObscureCard(bool isObscured) {
    var color = skeleton.skeleton.GetColor();
    // Only alpha changes: obscurityValue when obscured, fully opaque otherwise, keeping the
    // skeleton's current RGB.
    skeleton.skeleton.SetColor(isObscured?
      new Color(color.r, color.g, color.b, CardPresenter.obscurityValue):
      new Color(color.r, color.g, color.b, 1));
  }
}
