/*
 * Gives the CustomOfferManager its idle and active offer durations and its purchase cooldown in
 * minutes, its threshold factor, its offer item configs and a fallback offer, through three calls
 * made when the configuration manager configures it.
 */
using System.Collections.Generic;
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Unity.Configuration;

public class CustomOfferManagerConfigurer : ScriptableConfiguration, Configurer<CustomOfferManager>
{
    public int customOfferIdleTimeInMinutes;
    public int customOfferActiveTimeInMinutes;
    public float thresholdFactor;
    public int purchaseCooldownTimeInMinutes;
    public List<CustomOfferItemConfig> customOfferItemConfigs;
    public int fallbackCustomOffer;

    public void Configure(CustomOfferManager entity)
    {
        // SetConfiguration takes the four numbers in field order: idle time, active time,
        // threshold factor, cooldown.
        entity.SetConfiguration(customOfferIdleTimeInMinutes, customOfferActiveTimeInMinutes, thresholdFactor, purchaseCooldownTimeInMinutes);
        entity.SetInAppPurchaseItemConfigs(customOfferItemConfigs);
        entity.SetFallbackCustomOfferSequence(fallbackCustomOffer);
    }

    public override void RegisterSelf(ConfigurationManager manager)
    {
        manager.Register<CustomOfferManager>(this);
    }
}
