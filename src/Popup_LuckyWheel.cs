/*
 * Runs a two-stage lucky wheel popup: a free normal spin, then a conversion to a premium wheel
 * that spins after a successful shop purchase. Each spin takes a target item from
 * LuckyWheelController, applies its reward, invokes callback and saves persistent data up front.
 * It then builds one DOTween sequence that turns the arrow through four full turns and a final leg
 * to the target while cueing per-segment Spine animations. The arrow, the spine and the callbacks
 * are shared by both wheels. The popup closes through CloseLuckyWheelPopup, because the public
 * Back override does nothing.
 */
using System;
using DG.Tweening;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.PersistentData;
using RTLTMPro;
using SeganX;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class Popup_LuckyWheel : UIState
{
    /// <summary>
    /// A pass turns -22.5 degrees, then -45 per middle segment, then -22.5 again, so a pass of
    /// itemNumber n turns -45 * (n - 1) degrees and n = 9 gives exactly -360.
    /// </summary>
    const float FIRST_ITEM_ANGLE_OFFSET = -22.5f;
    const float ITEM_ANGULAR_WIDTH = -45;

    public SkeletonAnimation spine;
    public RectTransform arrow;
    public Image arrowImage;

    public Sprite normalArrowSprite;
    public Sprite premiumArrowSprite;

    public RTLTextMeshPro premiumPriceLabel;

    public Button okNormalButton;
    public Button okPremiumButton;
    public Button normalSpinButton;
    public Button premiumSpinButton;

    public LuckyWheelItemsIcon normalItemsIcon;
    public LuckyWheelItemsIcon premiumItemsIcon;

    public CanvasGroup normalRightSide;
    public CanvasGroup premiumRightSide;

    public UnityEngine.Events.UnityEvent onNormalSpinFinish;
    public UnityEngine.Events.UnityEvent onPremiumSpinFinish;

    public string conversion;
    public string backLight;
    public string bottomLight;

    public string normalIdle;
    public string premiumIdle;
    public string normalRotation;
    public string premiumRotation;

    public string[] normalRotationItems;
    public string[] premiumRotationItems;
    public string[] normalItemsSelection;
    public string[] premiumItemsSelection;

    LuckyWheelController luckyWheelController;
    System.Collections.Generic.List<LuckyWheelItem> normalItems;
    System.Collections.Generic.List<LuckyWheelItem> premiumItems;
    /// <summary>
    /// Targets chosen for the current spin; GetNormalReward and GetPremiumReward apply them.
    /// </summary>
    LuckyWheelItem normalWheelTarget;
    LuckyWheelItem premiumWheelTarget;
    LuckyWheelPremiumShopConfig premiumShopConfig;
    int levelId;
    /// <summary>
    /// callback runs whenever a reward is applied and again on each closing path; onFinish runs
    /// after the popup has closed.
    /// </summary>
    System.Action callback;
    System.Action onFinish;

    /// <summary>
    /// Must run before any spin: it creates the controller, reads the premium shop config, fills
    /// both icon sets and then shows only the normal wheel.
    /// </summary>
    public void Setup(int levelId, System.Action callback, System.Action onFinish)
    {
        this.levelId = levelId;
        this.callback = callback;
        this.onFinish = onFinish;

        luckyWheelController = new LuckyWheelController();
        
        premiumShopConfig = ServiceLocator.Find<ShopManager>().GetLuckyWheelPremiumShopConfig();
        InitializeTheWheels();

        ShowNormalWheel();
    }

    void InitializeTheWheels()
    {
        normalItems = luckyWheelController.NormalItems();
        normalItemsIcon.Setup(normalItems);
        premiumItems = luckyWheelController.PremiumItems();
        premiumItemsIcon.Setup(premiumItems);
        // N0 shows the price with group separators and no decimals for the current culture.
        premiumPriceLabel.text = premiumShopConfig.mainPrice.ToString("N0");
    }

    void ShowNormalWheel()
    {
        normalItemsIcon.gameObject.SetActive(true);
        spine.AnimationState.SetAnimation(0, normalIdle, true); //normal idle
    }

    void ShowPremiumWheel()
    {
        premiumItemsIcon.gameObject.SetActive(true);
        spine.AnimationState.SetAnimation(0, premiumIdle, true); //premium idle
    }

    public void SpinNormalWheel(int targetIndex = 0)
    {
        normalSpinButton.interactable = false;
        ResetTheWheel();
        // A targetIndex of 0 lets the controller choose; any other value is used directly as an
        // index into normalItems.
        var itemIndex = targetIndex == 0 ? luckyWheelController.TargetItemForNormalSpin() : targetIndex;
        normalWheelTarget = normalItems[itemIndex];

        // The reward is applied and saved before the sequence is built, so it does not wait for
        // the animation.
        GetNormalReward();

        var sequence = DOTween.Sequence();
        // Track 1 loops the rotation animation beneath the per-segment cues that
        // SpinTheWheelToItem sets on track 0.
        spine.AnimationState.SetAnimation(1, normalRotation, true);
        // Four full turns with step durations growing from 0.02 to about 0.19 seconds slow the
        // arrow down; the last leg then reaches the target with steps starting at 0.2 and growing
        // toward 2.5 seconds.
        FullSpinTheWheel(sequence, 0.02f, 0.03f);
        FullSpinTheWheel(sequence, 0.03f, 0.05f);
        FullSpinTheWheel(sequence, 0.05f, 0.1f);
        FullSpinTheWheel(sequence, 0.1f, 0.2f);
        // itemNumber is one-based: index 3 becomes 4, which turns the arrow -22.5 - 45 - 45 - 22.5
        // = -135 degrees from the reset position.
        SpinTheWheelToItem(sequence, itemIndex + 1, 0.2f, 2.5f);
        SelectItemOnTheWheel(sequence, itemIndex + 1);
        sequence.OnComplete(() => 
        { 
            onNormalSpinFinish.Invoke(); 
        });
    }

    public void GetNormalWheelReward()
    {
        // Turns off the button's first persistent listener before the wheel converts to premium.
        okNormalButton.onClick.SetPersistentListenerState(0, UnityEngine.Events.UnityEventCallState.Off);
        ChangeToPremium();
        ServiceLocator.Find<EventManager>().Propagate(new ShopOpenEvent(1, "chunk_house", "on_demand", "lucky_wheel"), this);
    }

    void GetNormalReward()
    {
        normalWheelTarget.ApplyItem(false);
        callback.Invoke();
        ServiceLocator.Find<PersistentDataManager>().Save();
    }

    void ResetTheWheel()
    {
        // Sets an absolute Z of 180, so every spin's relative rotations start from the same
        // pointer position.
        arrow.rotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
    }

    void FullSpinTheWheel(Sequence sequence, float firstItemRotateDuration, float lastItemRotationDuration)
    {
        // Passing 1 becomes 9 inside SpinTheWheelToItem, which is one full 360-degree turn;
        // lastItemRotationDuration is forwarded as totalDuration.
        SpinTheWheelToItem(sequence, 1, firstItemRotateDuration, lastItemRotationDuration);
    }

    void SpinTheWheelToItem(Sequence sequence, int itemNumber, float firstItemRotateDuration, float totalDuration)
    {
        //we are spinning the wheel with number of its items
        //if the target item is the 2nd spinning item so the second function below will be spinning it not the first one (in the first function we are passing 1 to know which items should be spinned at the moment)
        //if the target item is the first item so we have to spin it with the items around the circle then the 9th item which is the first item
        //so we send 9 as the itemNumber to the function
        if (itemNumber == 1)
        {
            itemNumber = 9;
        }

        var totalDurationOfIncrement = totalDuration - firstItemRotateDuration;

        // Step i lasts firstItemRotateDuration + i * incrementStep, growing linearly and never
        // reaching totalDuration. For example, first 0.2, total 2.5 and itemNumber 4 give a step
        // of 0.575 and durations 0.2, 0.775, 1.35 and 1.925.
        var incrementStep = totalDurationOfIncrement / itemNumber;

        float StepDuration(int index)
        {
            return firstItemRotateDuration + (index * incrementStep);
        }

        sequence.AppendCallback(() => 
        {
            spine.AnimationState.SetAnimation(0, normalRotationItems[0], false);
        });

        // Linear, relative tweens add each angle to wherever the previous tween ended, so the
        // slowdown comes only from the growing durations.
        sequence.Append(
            arrow.DORotate(new Vector3(0f, 0f, FIRST_ITEM_ANGLE_OFFSET), StepDuration(0), RotateMode.FastBeyond360).SetRelative(true).SetEase(Ease.Linear)
        );

        // Middle legs cover full 45-degree segments; for itemNumber 2 this loop is skipped and
        // only the two half segments play.
        for (int i = 1; i < itemNumber - 1; i++)
        {
            // Copied per iteration because the for-loop variable is shared by all the closures.
            var index = i;

            sequence.AppendCallback(() =>
            {
                spine.AnimationState.SetAnimation(0, normalRotationItems[index], false);
            });

            sequence.Append(
                arrow.DORotate(new Vector3(0f, 0f, ITEM_ANGULAR_WIDTH), StepDuration(i), RotateMode.FastBeyond360).SetRelative(true).SetEase(Ease.Linear)
            );
        }

        var rotateIndex = 0;
        var lastItemRotationDuration = 0f;
        // itemNumber % 8 - 1 would give -1 for 8, so that case is mapped to 7. For 9 it gives 0,
        // which cues the first segment again after a full turn, and for 2 to 7 it gives itemNumber
        // - 1.
        if (itemNumber == 8)
        {
            rotateIndex = 7;
            lastItemRotationDuration = StepDuration(itemNumber - 1);
        }
        else
        {
            rotateIndex = itemNumber % 8 - 1;
            lastItemRotationDuration = StepDuration(itemNumber - 1);
        }

        sequence.AppendCallback(() =>
        {
            spine.AnimationState.SetAnimation(0, normalRotationItems[rotateIndex], false);
        });

        sequence.Append(
            arrow.DORotate(new Vector3(0f, 0f, FIRST_ITEM_ANGLE_OFFSET), lastItemRotationDuration, RotateMode.FastBeyond360).SetRelative(true).SetEase(Ease.Linear)
        );
    }

    void SelectItemOnTheWheel(Sequence sequence, int itemNumber)
    {
        sequence.AppendCallback(() =>
        {
            // Queues one more non-looping rotation pass on track 1 with a negative delay, timing
            // it relative to the end of the current entry, while track 0 loops the selection
            // animation for the zero-based target.
            spine.AnimationState.AddAnimation(1, normalRotation, false, -0.667f); //normal_rotate
            spine.AnimationState.SetAnimation(0, normalItemsSelection[itemNumber - 1], true); //normal_begin...
        });
    }

    public void OnClickSpinPremiumButton()
    {
        premiumSpinButton.interactable = false;
        // On success the premium spin starts before config.Apply records the purchase; on failure
        // the button is re-enabled and the failure is reported.
        ServiceLocator.Find<ShopManager>().Purchase(premiumShopConfig, (config, purchaseToken) =>
        {
            SpinPremiumWheel(0);
            config.Apply(1, "house", "on_demand", purchaseToken);
        }, (config, message) => 
        {
            premiumSpinButton.interactable = true;
            config.Failed(1, "house", "on_demand");
        });
    }

    /// <summary>
    /// Mirrors SpinNormalWheel with the premium items, name arrays and tracks; the arrow transform
    /// and both index rules are shared.
    /// </summary>
    void SpinPremiumWheel(int targetIndex = 0)
    {
        premiumSpinButton.interactable = false;
        ResetThePremiumWheel();
        var itemIndex = targetIndex == 0 ? luckyWheelController.TargetItemForPremiumSpin() : targetIndex;
        premiumWheelTarget = premiumItems[itemIndex];

        GetPremiumReward();

        var sequence = DOTween.Sequence();
        spine.AnimationState.SetAnimation(1, premiumRotation, true);
        FullSpinThePremiumWheel(sequence, 0.02f, 0.03f);
        FullSpinThePremiumWheel(sequence, 0.03f, 0.05f);
        FullSpinThePremiumWheel(sequence, 0.05f, 0.1f);
        FullSpinThePremiumWheel(sequence, 0.1f, 0.2f);
        SpinThePremiumWheelToItem(sequence, itemIndex + 1, 0.2f, 2.5f);
        SelectItemOnThePremiumWheel(sequence, itemIndex + 1);
        sequence.OnComplete(() => 
        { 
            onPremiumSpinFinish.Invoke();            
        });
    }

    public void GetPremiumWheelReward()
    {
        okPremiumButton.onClick.SetPersistentListenerState(0, UnityEngine.Events.UnityEventCallState.Off);

        // After a one-second pause the popup scales to zero over half a second, then callback runs
        // and the popup closes.
        var sequence = DOTween.Sequence();
        sequence.AppendInterval(1f);
        sequence.Append(transform.DOScale(0f, 0.5f));
        sequence.OnComplete(() =>
        {
            callback.Invoke();
            CloseLuckyWheelPopup();
        });
    }

    void GetPremiumReward()
    {
        premiumWheelTarget.ApplyItem(true);
        callback.Invoke();
        ServiceLocator.Find<PersistentDataManager>().Save();
    }

    void ResetThePremiumWheel()
    {
        arrow.rotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
    }

    void FullSpinThePremiumWheel(Sequence sequence, float firstItemRotateDuration, float lastItemRotationDuration)
    {
        SpinThePremiumWheelToItem(sequence, 1, firstItemRotateDuration, lastItemRotationDuration);
    }

    void SpinThePremiumWheelToItem(Sequence sequence, int itemNumber, float firstItemRotateDuration, float totalDuration)
    {
        //we are spinning the wheel with number of its items
        //if the target item is the 2nd spinning item so the second function below will be spinning it not the first one (in the first function we are passing 1 to know which items should be spinned at the moment)
        //if the target item is the first item so we have to spin it with the items around the circle then the 9th item which is the first item
        //so we send 9 as the itemNumber to the function
        if (itemNumber == 1)
        {
            itemNumber = 9;
        }

        var totalDurationOfIncrement = totalDuration - firstItemRotateDuration;

        var incrementStep = totalDurationOfIncrement / itemNumber;

        float StepDuration(int index)
        {
            return firstItemRotateDuration + (index * incrementStep);
        }

        sequence.AppendCallback(() =>
        {
            spine.AnimationState.SetAnimation(0, premiumRotationItems[0], false);
        });

        sequence.Append(
            arrow.DORotate(new Vector3(0f, 0f, FIRST_ITEM_ANGLE_OFFSET), StepDuration(0), RotateMode.FastBeyond360).SetRelative(true).SetEase(Ease.Linear)
        );

        for (int i = 1; i < itemNumber - 1; i++)
        {
            var index = i;

            sequence.AppendCallback(() =>
            {
                spine.AnimationState.SetAnimation(0, premiumRotationItems[index], false);
            });

            sequence.Append(
                arrow.DORotate(new Vector3(0f, 0f, ITEM_ANGULAR_WIDTH), StepDuration(i), RotateMode.FastBeyond360).SetRelative(true).SetEase(Ease.Linear)
            );
        }

        var rotateIndex = 0;
        var lastItemRotationDuration = 0f;
        if (itemNumber == 8)
        {
            rotateIndex = 7;
            lastItemRotationDuration = StepDuration(itemNumber - 1);
        }
        else
        {
            rotateIndex = itemNumber % 8 - 1;
            lastItemRotationDuration = StepDuration(itemNumber - 1);
        }

        sequence.AppendCallback(() =>
        {
            spine.AnimationState.SetAnimation(0, premiumRotationItems[rotateIndex], false);
        });

        sequence.Append(
            arrow.DORotate(new Vector3(0f, 0f, FIRST_ITEM_ANGLE_OFFSET), lastItemRotationDuration, RotateMode.FastBeyond360).SetRelative(true).SetEase(Ease.Linear)
        );
    }

    void SelectItemOnThePremiumWheel(Sequence sequence, int itemNumber)
    {
        sequence.AppendCallback(() =>
        {
            spine.AnimationState.AddAnimation(1, premiumRotation, false, -0.667f); //premium_rotate
            spine.AnimationState.SetAnimation(0, premiumItemsSelection[itemNumber - 1], true); //premium_begin....
        });
    }

    void ChangeToPremium()
    {
        // All timings derive from 0.833 seconds. The normal icons and the arrow holder fade or
        // shrink over about 0.42 s, the premium icons start fading in after about 0.69 s (half
        // plus a third), and the two right sides cross-fade over the whole duration.
        var duration = 0.833f;
        spine.AnimationState.SetAnimation(0, conversion, false);
        // premiumIdle is queued to loop after the one-shot conversion on track 0.
        spine.AnimationState.AddAnimation(0, premiumIdle, true, 0f);
        normalItemsIcon.GetComponent<CanvasGroup>().DOFade(0f, duration / 2f).OnComplete(() =>
        {
            normalItemsIcon.gameObject.SetActive(false);
        });
        // From() starts the tween at alpha 0 and animates back to the current alpha, and the
        // object is activated right after so it shows while fading in.
        premiumItemsIcon.GetComponent<CanvasGroup>().DOFade(0f, duration / 2f).From().SetDelay(duration / 2f + duration / 3f);
        premiumItemsIcon.gameObject.SetActive(true);
        normalRightSide.GetComponent<CanvasGroup>().DOFade(0f, duration).OnComplete(() =>
        {
            normalRightSide.gameObject.SetActive(false);
        });
        premiumRightSide.GetComponent<CanvasGroup>().DOFade(0f, duration).From();
        premiumRightSide.gameObject.SetActive(true);
        
        arrowImage.transform.parent.DOScale(0f, duration / 2f);
        // The sprite and the rotation change at once, while the arrow's parent regrows from scale
        // 0 after the first half.
        arrowImage.sprite = premiumArrowSprite;
        ResetThePremiumWheel();
        arrow.transform.parent.DOScale(0f, duration / 2f).From().SetDelay(duration / 2f);

        // Looping lights on tracks 10 and 11 start after half the duration, alongside tracks 0 and
        // 1.
        var trackEntry0 = spine.AnimationState.SetAnimation(10, backLight, true);
        trackEntry0.Delay = duration / 2;

        var trackEntry1 = spine.AnimationState.SetAnimation(11, bottomLight, true);
        trackEntry1.Delay = duration / 2;
    }

    public void TryToClosePremiumWheel()
    {
        // Reads index 0 of premiumItems and of its rewards directly, so both lists must be
        // non-empty here.
        var items = premiumItems[0].Rewards();
        // The shop popup's spin choice does nothing here; its close choice runs callback and
        // closes this wheel.
        ServiceLocator.Find<UIManager>().OpenPopup<Popup_LuckyWheelShop>().Setup(items[0].RewardAmount(), premiumShopConfig.mainPrice, () =>
        {
        }, () =>
        {
            callback.Invoke();
            CloseLuckyWheelPopup();
        });
    }

    void CloseLuckyWheelPopup()
    {
        // Calls base.Back directly, because the override below ignores back requests.
        base.Back();
        onFinish.Invoke();
    }
    /// <summary>
    /// Left empty, so back navigation cannot dismiss the wheel; it closes only through
    /// CloseLuckyWheelPopup.
    /// </summary>
    public override void Back()
    {

    }
}
