/*
 * Registers under LiveOpsSpecialOfferManager. In Configure it adds each offer config in list
 * order, then sets the offers' availability from isActive.
 */
using System.Collections.Generic;
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Unity.Configuration;

public class LiveOpsSpecialOfferManagerConfigurer : ScriptableConfiguration, Configurer<LiveOpsSpecialOfferManager>
{
    public List<LiveOpsSpecialOfferConfig> specialOfferConfigs;
    public bool isActive;

    public void Configure(LiveOpsSpecialOfferManager entity)
    {
        specialOfferConfigs.ForEach(entity.AddSpecialOfferConfig);
        entity.SetSpecialOfferAvailability(isActive);
    }

    public override void RegisterSelf(ConfigurationManager manager)
    {
        manager.Register<LiveOpsSpecialOfferManager>(this);
    }
}
