/*
 * Daily reward chest popup driven by a four-state machine and a single button. Setup makes the
 * chest tappable after 1.2 seconds. The first tap computes and shows the reward, records the claim
 * time and plays the opening animation, which ends in Opened. A tap in Opened launches the coin
 * flight popup toward the given destination and closes this popup at once; the flight's completion
 * claims the reward and calls onFinish.
 */
using System.Collections;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Unity;
using RTLTMPro;
using SeganX;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class Popup_DailyReward : UIState
{
    public enum ChestState
    {
        BefroeOpen,
        ReadyToOpen,
        Openning,
        Opened

    }

    /// <summary>
    /// Taps are ignored in BefroeOpen and Openning; BefroeOpen is the enum's zero value.
    /// </summary>
    public ChestState chestState ;
    public SkeletonGraphic chestSleton;
    public GameObject rewardPanel;
    public RTLTextMeshPro coinText;
    public RTLTextMeshPro freeEntryText;
    public RectTransform coinRectTransform;
    public GameObject claimButtonObject;

    private Vector3 coinDestinationPosition;
    private System.Action onFinish;

    public Popup_DailyReward Setup(Vector3 coinDestinationPosition, System.Action onFinish)
    {
        this.onFinish = onFinish;
        // Scheduled with this popup as owner on the clock, so the chest cannot be opened during
        // the first 1.2 seconds.
        ServiceLocator.Find<UnityClock>().Schedule(1.2f, () => { chestState = ChestState.ReadyToOpen; }, this);
        this.coinDestinationPosition = coinDestinationPosition;
        return this;
    }

    public void OnButton()
    {
        switch (chestState)
        {
            case ChestState.ReadyToOpen: 
                StartCoroutine(OpenChest());
                
                claimButtonObject.SetActive(true);
                
                // The state moves to Openning right away, so repeated taps during the animation do
                // nothing; OpenChest sets Opened when the animation ends.
                chestState = ChestState.Openning;
                break;
            
            case ChestState.Opened:
                
                
                // The flight starts at the coin label's world position. The reward itself is
                // claimed only when the flight's completion runs, after this popup has already
                // closed.
                ServiceLocator.Find<UIManager>().OpenPopup<Popup_CoinRewardFlow>()
                    .Setup(coinRectTransform.transform.position, coinDestinationPosition, () => 
                    { 
                        ServiceLocator.Find<DailyRewardManager>().ClaimDailyRewardReward();
                        onFinish();
                    }
                    );

                ServiceLocator.Find<SoundManager>().PlayCoinCollectLong();

                Back();
                    
                break;

        }
    }

   

    public IEnumerator OpenChest()
    {
        var dailyRewardManager = ServiceLocator.Find<DailyRewardManager>();

        // Shows the coin amount and, when positive, the free-entry count; with zero free entries
        // the free-entry text is cleared.
        var dailyRewardData = dailyRewardManager.CalculateAndGetDailyReward();

        coinText.text = dailyRewardData.coin.ToString();
        if (dailyRewardData.freeEntry > 0)
            freeEntryText.text = dailyRewardData.freeEntry +" ورود رایگان";
        else
        {
            freeEntryText.text = "";
        }
        
        // The claim time is recorded as soon as the chest opens, before the coins are claimed.
        dailyRewardManager.ClaimDailyRewardTime();

        SetAnimation(0);
        // Yields one frame between the ready and opening animations. The chest reaches Opened
        // about 1.48 seconds after the tap (0.83 + 0.65).
        yield return new WaitForSeconds(0);
        SetAnimation(1);
        yield return new WaitForSeconds(.83f);
        SetAnimation(2);
        rewardPanel.SetActive(true);
        yield return new WaitForSeconds(.65f);
        SetAnimation(3);
        chestState = ChestState.Opened;
    }

    /// <summary>
    /// Maps a step number to a track 0 animation, except step 3, which freezes the chest by setting
    /// the time scale to 0. Nothing happens when no skeleton is assigned or the number is unmapped.
    /// </summary>
    public void SetAnimation(int state)
    {

        if (chestSleton != null)
        {
            switch (state)
            {
                case 0:
                    chestSleton.AnimationState.SetAnimation (0 ,"ready", false);
                    break;

                case 1:
                    chestSleton.AnimationState.SetAnimation (0 , "1", false);

                    break;

                case 2:
                    chestSleton.AnimationState.SetAnimation (0 , "2", true);
                    break;

                case 3:
                    chestSleton.AnimationState.TimeScale = 0;
                    break;

                case 4:
                    chestSleton.AnimationState.SetAnimation (0 , "active", false);
                    break;
            }
        }
    }
}
