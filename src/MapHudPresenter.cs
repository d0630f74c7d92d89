/*
 * Controls the map HUD: the special-offer icons, the harvest and challenge buttons with their
 * counts, and the taps that open the shop, settings and free-coin popups or leave for the
 * challenge scene. Setup shows or hides each piece by asking the matching manager, found through
 * ServiceLocator. The two public Check methods can be called again to refresh their buttons. When
 * a button becomes visible, an availability event is sent 0.3 seconds later through UnityClock,
 * with this component passed to Schedule.
 */
using Advertisement;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Logging;
using Norbevex.Foundation.Unity;
using RTLTMPro;
using SeganX;
using UnityEngine;

public class MapHudPresenter : MonoBehaviour
{
    public GameObject coinLabel;
    
    public GameObject harvestButtonObject;
    

    public SpecialOfferIcon specialOfferIcon;
    public LiveOpsSpecialOfferIcon liveOpsSpecialOfferIcon;
    
    public GameObject challengeButtonObject;
    public RTLTextMeshPro passedChallengeLabel;
    public RTLTextMeshPro totalChallengeLabel;

    public void Setup()
    {
        specialOfferIcon.Setup();
        CheckForLiveOpsSpecialOfferAvailability();

        CheckForHarvestButtonAvailability();

        CheckForChallengeButtonAvailability();
    }

    public void CheckForHarvestButtonAvailability()
    {
        if (ServiceLocator.Find<HarvestManager>().IsHarvestButtonAvailable())
        {
            harvestButtonObject.SetActive(true);
            // Each call that finds the button available schedules one more HarvestButtonAvailable
            // event, so repeated checks send repeated events.
            var clock = ServiceLocator.Find<UnityClock>();
            clock.Schedule(0.3f,() =>
            {
                var eventManager = ServiceLocator.Find<EventManager>();
                eventManager.Propagate(new HarvestButtonAvailable(),this);
            },this);
        }
        else
        {
            harvestButtonObject.SetActive(false);
        }

    }

    public void CheckForChallengeButtonAvailability()
    {
        var levelManager = ServiceLocator.Find<LevelManager>();

        // The labels are refreshed before the button is shown, so the button appears with current
        // counts.
        if (levelManager.IsChallengeAvailabilityLevelFinished())
        {
            UpdateChallengeLabels();
            challengeButtonObject.SetActive(true);
            var clock = ServiceLocator.Find<UnityClock>();
            clock.Schedule(0.3f,() =>
            {
                var eventManager = ServiceLocator.Find<EventManager>();
                eventManager.Propagate(new ChallengeButtonAvailable(),this);
            },this);
        }
        else
        {
            challengeButtonObject.SetActive(false);
        }
    }

    public void CheckForLiveOpsSpecialOfferAvailability()
    {
        // Shows the live-ops icon exactly when LiveOpsSpecialOfferManager reports itself
        // activated.
        liveOpsSpecialOfferIcon.gameObject.SetActive(Norbevex.Foundation.Base.ServiceLocator.Find<LiveOpsSpecialOfferManager>().IsActivated());
    }

    private void UpdateChallengeLabels()
    {
        var levelManager = ServiceLocator.Find<LevelManager>();
        var challenges = ServiceLocator.Find<PyramidManager>().GetAllData();

        var passedLevels = 0;
        var availableLevels = 0;
        // Counts only unlocked challenges: the total is every level they hold, and passed is the
        // levels with at least one star. E.g. two unlocked challenges of 5 and 4 levels with 3
        // starred give "3" and "9"; a locked challenge adds to neither.
        foreach (var challenge in challenges)
        {
            if (!challenge.isUnlocked) continue;
            var challengeLevels = levelManager.GetPyramidLevels(challenge.id);
            availableLevels += challengeLevels.Count;
            for (int j = 0; j < challengeLevels.Count; j++)
            {
                if (challengeLevels[j].maxStar > 0) 
                    passedLevels++;
            }
            
        }

        passedChallengeLabel.text = passedLevels.ToString();
        totalChallengeLabel.text = availableLevels.ToString();
    }

    /// <summary>
    /// Purchases and failures are both reported against the campaign surface as page 1.
    /// </summary>
    public void OnClickPlusIcon()
    {
        // The popup receives the items already sorted by ShopManager, plus "surface" and
        // "plus_icon" as its last two arguments.
        var shopItems = ServiceLocator.Find<ShopManager>().GetSortedShopItems();

        ServiceLocator.Find<UIManager>().OpenPopup<Popup_Shop>().Setup(
            shopItems, (item, purchaseToken) => { 
                item.Apply(1,
                    "campaign",
                    "button",
                    purchaseToken); 
            },
            (item, message) => {
                item.Failed(1,
                    "campaign",
                    "button");
            },
            "surface",
            "plus_icon");
    }

    public void GoToChallenges()
    {
        ServiceLocator.Find<SceneLoadingManager>().GoToScene(SceneName.MapSaga, SceneName.Hub, null);
    }

    public void OnClickSettings()
    {
        // SetExitGame is applied to the instance that Setup returns.
        ServiceLocator.Find<UIManager>().OpenPopup<Popup_PauseMenu>().Setup().SetExitGame();

        ServiceLocator.Find<SoundManager>().PlayGeneralClick();
    }

    /// <summary>
    /// Both ad handlers only write the result's text to the in-game logger.
    /// </summary>
    private void SucceedAd(AdShowResult result) 
    {
        ServiceLocator.Find<InGameMessageLogger>().Log(result.ToString());
    }

    private void FailedAd(AdRequestResult result) 
    { 
        ServiceLocator.Find<InGameMessageLogger>().Log(result.ToString());
    }

    public void OnClickFreeCoin()
    {
        // The coin label's world position is passed to the popup.
        ServiceLocator.Find<UIManager>().OpenPopup<Popup_FreeCoin>().Setup(coinLabel.transform.position);

        ServiceLocator.Find<SoundManager>().PlayGeneralClick();
    }
}
