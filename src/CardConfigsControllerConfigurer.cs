/*
 * Feeds the plain card configs and then the big card configs set on this asset to the
 * CardConfigsController, through two Add calls, when the configuration manager configures it.
 */
using System.Collections.Generic;
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Unity.Configuration;

public class CardConfigsControllerConfigurer : ScriptableConfiguration, Configurer<CardConfigsController>
{
    public List<CardConfig> cardConfigs;
    public List<CardConfigBig> bigCardConfigs;

    public void Configure(CardConfigsController entity)
    {
        entity.Add(cardConfigs);
        entity.Add(bigCardConfigs);
    }

    public override void RegisterSelf(ConfigurationManager manager)
    {
        manager.Register<CardConfigsController>(this);
    }
}
