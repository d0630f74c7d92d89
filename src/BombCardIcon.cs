/*
 * Animates a bomb card's countdown number and raises the urgency of its Spine glow, shake and
 * sparkle effects as the counter falls. Setup must receive a BombCard, because the cast yields
 * null otherwise and every counter read then fails. The caller changes card.counter before calling
 * UpdateBombCounter: the label swap runs after an animation clip, while the effects react to the
 * new value at once. Timed shaking uses Unity's InvokeRepeating, and each reschedule starts with
 * CancelInvoke so repeats never stack.
 */
using DG.Tweening;
using Norbevex.Foundation.Base.Logging;
using RTLTMPro;
using Spine;
using Spine.Unity;
using UnityEngine;

public class BombCardIcon : MonoBehaviour {
  public RTLTextMeshPro3D bombCounter;
  public SpriteRenderer deathImage;
  public AnimationClip numberOutAnimationClip;
  public AnimationClip numberInAnimationClip;

  public SkeletonAnimation skeleton;
  public string idleAnimationName;

  public string glowAnimationName;
  public string shakeAnimationName;
  public string sparkleAnimationName;

  public string sparkleLoop1AnimationName;
  public string sparkleLoop2AnimationName;
  public string sparkleLoop3AnimationName;

  private int idleAnimationIndex = 1;
  private int glowAnimationIndex = 2;
  private int shakeAnimationIndex = 3;
  private int sparkleAnimationIndex = 4;
  /// <summary>
  /// The three sparkle loops and the one-shot sparkle share track 4, so starting any of them
  /// replaces whichever was playing.
  /// </summary>
  private int sparkleLoop1AnimationIndex = 4;
  private int sparkleLoop2AnimationIndex = 4;
  private int sparkleLoop3AnimationIndex = 4;

  BombCard card;
  AnimationPlayer animationPlayer;

  int BombCounter {
    get {
      return card.counter;
    }
  }

  public void Setup(Card card) {
    this.card = card as BombCard;
    animationPlayer = GetComponentInChildren<AnimationPlayer>();
  }

  public void OnFaceUp() {
    PlayGlowAnimation(0.8F);
    PlayNormalShaking();
  }

  void PlayNormalShaking() {
    // CancelInvoke clears every pending Invoke on this behaviour, so calling this again restarts
    // the 20 s delay and 25 s period instead of adding a second schedule.
    CancelInvoke();
    InvokeRepeating("PlayShakeAnimation", 20, 25);
  }

  void PlayGlowAnimation(float speed) {
    skeleton.AnimationState.SetAnimation(glowAnimationIndex, glowAnimationName, true);
    // The speed is set on the track's current entry, so it must follow SetAnimation. At 2 the glow
    // runs twice as fast as normal.
    skeleton.AnimationState.Tracks.Items[glowAnimationIndex].TimeScale = speed;
  }

  void PlayShakeAnimation() {
    skeleton.AnimationState.SetAnimation(shakeAnimationIndex, shakeAnimationName, false);
  }

  void PlaySparkleAnimation() {
    skeleton.AnimationState.SetAnimation(sparkleAnimationIndex, sparkleAnimationName, false);
  }

  public void OnFaceDown() {
    // Each non-null track is emptied with zero mix time, and then the shake schedule is cancelled.
    foreach (TrackEntry item in skeleton.AnimationState.Tracks) {
      if (item != null) {
        skeleton.AnimationState.SetEmptyAnimation(item.trackIndex, 0);
      }
    }
    CancelInvoke();
  }

  public void UpdateBombCounter(bool isUndo) {
    if (isUndo) {
      IncreaseBombCounter(); 
    } else {
      DecreaseBombCounter();
    }

    UpdateBombEffects();
  }
  
  void IncreaseBombCounter() {
    // The reverse of the decrease path: the "in" clip runs backwards to hide the old number, the
    // text is swapped, then the "out" clip runs backwards to bring the new number back.
    animationPlayer.PlayClipReversed(numberInAnimationClip, numberInAnimationClip.name, () => {
      UpdateBombCounter();
      animationPlayer.PlayClipReversed(numberOutAnimationClip, numberOutAnimationClip.name);
    });
  }
  
  void DecreaseBombCounter() {
    animationPlayer.PlayClip(numberOutAnimationClip, numberOutAnimationClip.name, () => {
      UpdateBombCounter();
      animationPlayer.PlayClip(numberInAnimationClip, numberInAnimationClip.name);
    });
  }

  void UpdateBombCounter () {
    bombCounter.text = BombCounter.ToString();
  }

  /// <summary>
  /// For example, 4 to 3 starts loop 1, doubles the glow speed and shakes every second starting
  /// now. Values above 3 only play the one-shot sparkle and keep the normal pace. Zero or below
  /// changes no sparkle but still takes the urgent branch.
  /// </summary>
  void UpdateBombEffects() {
    if (BombCounter == 3) {
      skeleton.AnimationState.SetAnimation(sparkleLoop1AnimationIndex, sparkleLoop1AnimationName, true);
    } else if (BombCounter == 2) {
      skeleton.AnimationState.SetAnimation(sparkleLoop2AnimationIndex, sparkleLoop2AnimationName, true);
    } else if (BombCounter == 1) {
      skeleton.AnimationState.SetAnimation(sparkleLoop3AnimationIndex, sparkleLoop3AnimationName, true);
    } else if (BombCounter > 3) {
      PlaySparkleAnimation();
    }
    
    if (BombCounter <= 3) {
      PlayGlowAnimation(2);
      
      CancelInvoke();
      InvokeRepeating("PlayShakeAnimation", 0, 1);
    } else {
      PlayGlowAnimation(0.8F);
      PlayNormalShaking();
    }
  }
  
  public void ShowBombExplosion(System.Action action) {
    bombCounter.gameObject.SetActive(false);
    deathImage.gameObject.SetActive(true);
    
    // The counter is hidden, but the text is still synced before the icon moves to the world
    // origin over 1 s and scales to 5 over 2 s. The callback fires when the scaling ends.
    UpdateBombCounter();

    transform.DOMove(Vector3.zero, 1);
    transform.DOScale(5, 2).OnComplete(()=>{
      action();
    });
  }

  public void ObscureCard(bool isObscured) {
    // Passing false leaves the colour untouched, so the alpha is not restored here.
    if (isObscured) {
      var color = skeleton.skeleton.GetColor();
      skeleton.skeleton.SetColor(new Color(color.r, color.g, color.b, CardPresenter.obscurityValue));
    }
  }
}
