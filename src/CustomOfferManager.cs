/*
 * Decides when a coin offer is shown and which offer in a sequence it is. Init restores saved
 * counters and timer start times, then runs a small state machine. While the active,
 * purchase-cooldown or idle window is still open, nothing changes. Otherwise a player low on coins
 * first gets an idle timer, and a later Init, after that timer has run out, activates an offer.
 * Each timer is a start time compared against a length in minutes, and DateTime.MinValue marks it
 * as off. Purchases clear the timers and start a cooldown, and ShowCustomOffer records the shown
 * offer so the next pick can step up or down.
 */
using System;
using System.Collections.Generic;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Base.PersistentData;
using SeganX;

public class CustomOfferManager : Service
{
    /// <summary>
    /// Slot that DetermineCustomOfferToActivate writes and ActivateCustomOffer reads straight
    /// after.
    /// </summary>
    private int pickedCustomOfferToActivate = 0;

    /// <summary>
    /// Highest shop sequenceId bought so far; 0 means no shop purchase, which
    /// HasPurchasedFromShopBefore relies on.
    /// </summary>
    private int maxShopPurchaseSequenceId = 0;

    private int currentActiveCustomOffer = 0;
        
    /// <summary>
    /// Copied from currentActiveCustomOffer when the popup opens; 0 means no offer was shown yet,
    /// as HasSeenCustomOffer assumes.
    /// </summary>
    private int lastActiveCustomOfferSequenceId = 0;

    /// <summary>
    /// Compared with lastActiveCustomOfferSequenceId to decide whether the next offer steps up or
    /// down.
    /// </summary>
    private int lastPurchasedCustomOfferSequenceId = 0;

    private bool isIdleTimerActive = false;

    /// <summary>
    /// Timer start times; DefaultDateTime (MinValue) makes the elapsed time huge, so a cleared
    /// timer never reads as running.
    /// </summary>
    private DateTime customOfferIdleStartTime;

    private DateTime customOfferActiveStartTime;

    private DateTime purchaseCoolDownStartTime;

    /// <summary>
    /// Clamp bounds for stepping through offers, taken from the item configs.
    /// </summary>
    private int firstCustomOfferInSequence = 0;
    private int lastCustomOfferInSequence = 0;
    /// <summary>
    /// Offer picked for a player who has neither seen an offer nor bought from the shop.
    /// </summary>
    private int fallbackCustomOffer = 0;
    private bool isCustomOfferSeenInStartOfSession = false;

    List<CustomOfferItemConfig> itemConfigs = null;

    /// <summary>
    /// Timer lengths in minutes and the coin threshold multiplier; the state checks dereference it,
    /// so it must be set before Init.
    /// </summary>
    private class Configuration
    {
        public readonly int customOfferIdleTimeInMinutes;
        public readonly int customOfferActiveTimeInMinutes;
        public readonly float thresholdFactor;
        public readonly int purchaseCooldownTimeInMinutes;

        public Configuration(int customOfferIdleTimeInMinutes, int customOfferActiveTimeInMinutes, float thresholdFactor, int purchaseCooldownTimeInMinutes)
        {
            this.customOfferIdleTimeInMinutes = customOfferIdleTimeInMinutes;
            this.customOfferActiveTimeInMinutes = customOfferActiveTimeInMinutes;
            this.thresholdFactor = thresholdFactor;
            this.purchaseCooldownTimeInMinutes = purchaseCooldownTimeInMinutes;
        }
    }

    private Configuration configuration = null;

    public CustomOfferManager()
    {
        ServiceLocator.Find<ConfigurationManager>().Configure(this);
    }

    public void SetConfiguration(
        int customOfferIdleTimeInMinutes,
        int customOfferActiveTimeInMinutes,
        float thresholdFactor,
        int purchaseCooldownTimeInMinutes)
    {
        configuration = new Configuration(
            customOfferIdleTimeInMinutes,
            customOfferActiveTimeInMinutes,
            thresholdFactor,
            purchaseCooldownTimeInMinutes
        );
    }

    public void SetFallbackCustomOfferSequence(int fallbackCustomOffer)
    {
        this.fallbackCustomOffer = fallbackCustomOffer;
    }

    public void SetInAppPurchaseItemConfigs(List<CustomOfferItemConfig> configs)
    {
        // The list is copied, so later changes to the caller's list do not affect lookups here.
        this.itemConfigs = new List<CustomOfferItemConfig>(configs);
        // FindMin and FindMax give the sequenceId bounds that DetermineCustomOfferToActivate
        // clamps into.
        this.firstCustomOfferInSequence = itemConfigs.FindMin(x => x.sequenceId).sequenceId;
        this.lastCustomOfferInSequence = itemConfigs.FindMax(x => x.sequenceId).sequenceId;
    }
    

    /// <summary>
    /// Restores saved state in the same order the getters below expose it, then immediately
    /// re-evaluates the offer state from the current clock.
    /// </summary>
    public void Init(
        int maxShopPurchaseSequenceId,
        int currentActiveCustomOffer,
        int lastActiveCustomOfferSequenceId,
        int lastPurchasedCustomOfferSequenceId,
        bool isIdleTimerActive,
        DateTime customOfferIdleStartTime,
        DateTime customOfferActiveStartTime,
        DateTime purchaseCoolDownStartTime)
    {
        this.maxShopPurchaseSequenceId = maxShopPurchaseSequenceId;
        this.currentActiveCustomOffer = currentActiveCustomOffer;
        this.lastActiveCustomOfferSequenceId = lastActiveCustomOfferSequenceId;
        this.lastPurchasedCustomOfferSequenceId = lastPurchasedCustomOfferSequenceId;
        this.isIdleTimerActive = isIdleTimerActive;
        this.customOfferIdleStartTime = customOfferIdleStartTime;
        this.customOfferActiveStartTime = customOfferActiveStartTime;
        this.purchaseCoolDownStartTime = purchaseCoolDownStartTime;
        DetermineCustomOfferState();
    }

    private void DetermineCustomOfferState()
    {
        // Short-circuits in this order: an open active window, cooldown or idle window keeps the
        // current state untouched.
        if (IsCustomOfferInActiveState() || IsCustomOfferInPurchaseCoolDownState() || IsCustomOfferInIdleState())
        {
            return;
        }

        DetermineCustomOfferAvailability();
    }

    private void DetermineCustomOfferAvailability()
    {
        if (IsPlayerInNeedOfCoin())
        {
            // Two passes are needed. The first, with the idle timer off, only starts it. A later
            // pass, after the idle window has passed but with isIdleTimerActive still true,
            // activates the offer.
            if(WasIdleTimerActive())
            {
                ActivateCustomOffer();
                DisableCustomOfferIdleTimer();
            }
            else
            {
                EnableCustomOfferIdleTimer();
            }
        }
        else
        {
            // A player no longer short of coins loses any pending idle wait, so the delay restarts
            // the next time they run low.
            DisableCustomOfferIdleTimer();
        }
    }

    private void ActivateCustomOffer()
    {
        DetermineCustomOfferToActivate();
        currentActiveCustomOffer = pickedCustomOfferToActivate;
        EnableCustomOfferActiveTimer();
    }

    private bool IsCustomOfferInActiveState()
    {
        // The window is open while fewer minutes than configured have passed since the start; a
        // MinValue start makes this false.
        return (DateTime.Now - customOfferActiveStartTime).TotalMinutes < configuration.customOfferActiveTimeInMinutes;
    }

    private bool IsCustomOfferInPurchaseCoolDownState()
    {
        return (DateTime.Now - purchaseCoolDownStartTime).TotalMinutes < configuration.purchaseCooldownTimeInMinutes;
    }

    private bool IsCustomOfferInIdleState()
    {
        return (DateTime.Now - customOfferIdleStartTime).TotalMinutes < configuration.customOfferIdleTimeInMinutes;
    }

    private bool IsPlayerInNeedOfCoin()
    {
        var harvestAmount = ServiceLocator.Find<HarvestManager>().CurrentHarvestAmount();
        // For example, a harvest amount of 2000 and a thresholdFactor of 0.5 give a threshold of
        // 1000, so 1000 coins or fewer counts as in need.
        var thresholdCoin = harvestAmount * configuration.thresholdFactor;
        var currentCoin = ServiceLocator.Find<ConsumableInventory>().GetStockNumber(new ConsumableCoin());

        return currentCoin <= thresholdCoin;
    }

    public void ShopItemPurchased(ShopItemConfig itemConfig)
    {
        // Only raises the stored maximum, so a cheaper purchase never lowers the offer starting
        // point.
        if(maxShopPurchaseSequenceId < itemConfig.sequenceId)
        {
            maxShopPurchaseSequenceId = itemConfig.sequenceId;
        }
        UpdateTimersAfterPurchase();
    }

    public void CustomOfferPurchased(ShopItemConfig itemConfig)
    {
        lastPurchasedCustomOfferSequenceId = itemConfig.sequenceId;
        UpdateTimersAfterPurchase();
    }

    /// <summary>
    /// Starting the cooldown and clearing both offer timers hides any current offer and blocks a
    /// new one until the cooldown passes.
    /// </summary>
    private void UpdateTimersAfterPurchase()
    {
        ActivatePurchaseCoolDownTimer();
        DisableCustomOfferIdleTimer();
        DisableCustomOfferActiveTimer();
    }

    private void ActivatePurchaseCoolDownTimer()
    {
        purchaseCoolDownStartTime = DateTime.Now;
    }

    private bool WasIdleTimerActive()
    {
        return isIdleTimerActive;
    }

    private void EnableCustomOfferIdleTimer()
    {
        isIdleTimerActive = true;
        customOfferIdleStartTime = DateTime.Now;
    }

    private void DisableCustomOfferIdleTimer()
    {
        isIdleTimerActive = false;
        customOfferIdleStartTime = DefaultDateTime();
    }

    private void EnableCustomOfferActiveTimer()
    {
        customOfferActiveStartTime = DateTime.Now;
    }

    private void DisableCustomOfferActiveTimer()
    {
        customOfferActiveStartTime = DefaultDateTime();
    }

    private void DetermineCustomOfferToActivate()
    {
        // For example, with a last shown offer of 3 and bounds 1 to 5, buying it picks 4 and not
        // buying it picks 2. The ends clamp, so 5 stays at 5 and 1 stays at 1.
        if(HasSeenCustomOffer())
        {
            pickedCustomOfferToActivate = HasPurchasedLastActiveCustomOffer() ?
            Math.Min(lastActiveCustomOfferSequenceId + 1, lastCustomOfferInSequence) :
            Math.Max(lastActiveCustomOfferSequenceId - 1, firstCustomOfferInSequence);
        }
        else
        {
            // With no offer seen yet, the pick is one above the best shop purchase: a max shop id
            // of 2 gives 3, clamped to the last offer.
            pickedCustomOfferToActivate = HasPurchasedFromShopBefore() ?
            Math.Min(maxShopPurchaseSequenceId + 1, lastCustomOfferInSequence) :
            fallbackCustomOffer;
        }
    }

    private bool HasSeenCustomOffer()
    {
        return lastActiveCustomOfferSequenceId > 0;
    }

    private bool HasPurchasedLastActiveCustomOffer()
    {
        return lastActiveCustomOfferSequenceId == lastPurchasedCustomOfferSequenceId;
    }

    private bool HasPurchasedFromShopBefore()
    {
        return maxShopPurchaseSequenceId > 0;
    }

    public CustomOfferItemConfig GetActiveCustomOfferItemConfig()
    {
        return GetCustomOfferItemConfigBySequenceId(currentActiveCustomOffer);
    }

    private CustomOfferItemConfig GetCustomOfferItemConfigBySequenceId(int sequenceId)
    {
        // List.Find returns null when no config has this sequenceId.
        return itemConfigs.Find(x => x.sequenceId == sequenceId);
    }

    public bool IsCustomOfferAvailable()
    {
        // An offer counts as available only during its active window; the idle and cooldown states
        // report false.
        return IsCustomOfferInActiveState();
    }

    public void ShowCustomOffer(string pageName, string pageSource, Action onFinish)
    {
        // Recorded before the popup opens, so a dismissed offer still counts as seen and the next
        // pick steps down.
        lastActiveCustomOfferSequenceId = currentActiveCustomOffer;
        ServiceLocator.Find<UIManager>()
            .OpenPopup<Popup_CustomOffer>()
            .Setup(
                GetActiveCustomOfferItemConfig(),
                (item, purchaseToken) =>
                {
                    // On purchase, one unit is applied with the page context before onFinish;
                    // dismissal calls onFinish directly.
                    item.Apply(1, pageName, pageSource, purchaseToken);
                    onFinish();
                },
                onFinish,
                pageName,
                pageSource
            );

        // Saved right away so the recorded offer survives a restart.
        ServiceLocator.Find<PersistentDataManager>().Save();
    }

    public bool IsCustomOfferSeenInStartOfSession()
    {
        return isCustomOfferSeenInStartOfSession;
    }

    public void SetCustomOfferSeenInStartOfSession(bool isSeen)
    {
        isCustomOfferSeenInStartOfSession = isSeen;
    }

    /// <summary>
    /// These getters return the values Init takes.
    /// </summary>
    public int MaxShopPurchase()
    {
        return maxShopPurchaseSequenceId;
    }

    public int CurrentActiveCustomOffer()
    {
        return currentActiveCustomOffer;
    }

    public int LastActiveCustomOffer()
    {
        return lastActiveCustomOfferSequenceId;
    }

    public int LastPurchasedCustomOffer()
    {
        return lastPurchasedCustomOfferSequenceId;
    }

    public bool IsIdleTimerActive()
    {
        return isIdleTimerActive;
    }

    public DateTime IdleStartTime()
    {
        return customOfferIdleStartTime;
    }

    public DateTime ActiveStartTime()
    {
        return customOfferActiveStartTime;
    }

    public DateTime CoolDownStartTime()
    {
        return purchaseCoolDownStartTime;
    }

    public static DateTime DefaultDateTime()
    {
        return DateTime.MinValue;
    }

    public TimeSpan RemainingActiveTime()
    {
        // Goes negative once the active window has passed.
        return customOfferActiveStartTime.AddMinutes(configuration.customOfferActiveTimeInMinutes) - DateTime.Now;
    }
}
