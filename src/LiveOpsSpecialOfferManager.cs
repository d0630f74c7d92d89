/*
 * Picks which live-ops special offer to show from a list of configs, based on how many offers have
 * been bought, and decides whether the offer may pop up. The purchase count, the active flag, the
 * external disable flag and the seen-this-session flag are set from outside and read by the
 * availability check.
 */
using System.Collections.Generic;
using System.Linq;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Configuration;

public class LiveOpsSpecialOfferManager : Service
{
    private readonly List<LiveOpsSpecialOfferConfig> specialOfferConfigs = new List<LiveOpsSpecialOfferConfig>(4);
    private bool isActive;
    private int numberOfPurchasedOffers;
    private bool isDisabledExternally;
    private bool isLiveOpsSpecialOfferSeenInStartOfSession;

    public LiveOpsSpecialOfferManager()
    {
        ServiceLocator.Find<ConfigurationManager>().Configure(this);
    }

    public void AddSpecialOfferConfig(LiveOpsSpecialOfferConfig config)
    {
        specialOfferConfigs.Add(config);
    }

    public void SetNumberOfPurchasedOffers(int numberOfPurchasedOffers)
    {
        this.numberOfPurchasedOffers = numberOfPurchasedOffers;
    }

    public int NumberOfPurchasedOffers()
    {
        return numberOfPurchasedOffers;
    }

    public void SetIsDisabledExternally(bool isDisabled)
    {
        isDisabledExternally = isDisabled;
    }

    public void AnOfferPurchasedSuccessfully()
    {
        numberOfPurchasedOffers += 1;
    }

    public void SetSpecialOfferAvailability(bool isActive)
    {
        this.isActive = isActive;
    }

    public bool IsActivated()
    {
        return isActive;
    }

    public bool IsAvailableForPoppingUp()
    {
        // All three conditions must hold: the offer is active, not disabled from outside, and not
        // already seen at session start.
        return isActive && !isDisabledExternally && !isLiveOpsSpecialOfferSeenInStartOfSession;
    }

    public LiveOpsSpecialOfferConfig CurrentConfig()
    {
        LiveOpsSpecialOfferConfig specialOfferConfig;
        // Example: with 4 configs and 2 purchases, config 2 is used; 6 purchases keep returning
        // the last one. At least one config must be added first, or Last throws.
        if (numberOfPurchasedOffers >= specialOfferConfigs.Count)
        {
            specialOfferConfig = specialOfferConfigs.Last();
        }
        else
        {
            specialOfferConfig = specialOfferConfigs[numberOfPurchasedOffers];
        }

        return specialOfferConfig;
    }

    public bool IsExternallyDisabled()
    {
        return isDisabledExternally;
    }

    public void SetIsLiveOpsSpecialOfferSeenInSession(bool isSeen)
    {
        isLiveOpsSpecialOfferSeenInStartOfSession = isSeen;
    }
}
