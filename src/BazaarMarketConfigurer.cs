/*
 * Hands the RSA key and sku list set on this configuration asset to the BazaarMarket when the
 * configuration manager configures it.
 */
using System.Collections.Generic;
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Unity.Configuration;

public class BazaarMarketConfigurer : ScriptableConfiguration, Configurer<BazaarMarket>
{
    public string rsaKey;
    public List<string> skuList;

    public void Configure(BazaarMarket entity)
    {
        entity.SetRsaKey(rsaKey);
        entity.SetSkuList(skuList);
    }

    public override void RegisterSelf(ConfigurationManager manager)
    {
        manager.Register<BazaarMarket>(this);
    }
}
