/*
 * Passes the asset's shop item configs to ShopManager.Setup. Once registered, it replaces any
 * earlier ShopManager configurer.
 */
using System.Collections.Generic;
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Unity.Configuration;

public class ShopManagerConfigurer : ScriptableConfiguration, Configurer<ShopManager>
{
    public List<ShopItemConfig> shopItemConfigs;

    public void Configure(ShopManager entity)
    {
        entity.Setup(shopItemConfigs);
    }

    public override void RegisterSelf(ConfigurationManager manager)
    {
        manager.Register<ShopManager>(this);
    }
}
