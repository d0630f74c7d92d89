/*
 * Holds the shop's item configs and runs single purchases through the market. Purchase stores the
 * caller's callbacks and the chosen item, and the market's result callbacks hand that stored item,
 * with the token or message, back to them.
 */
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.MarketManagement;
using System;
using System.Collections.Generic;

public class ShopManager : Service
{
    private Action<ShopItemConfig, string> onPurchaseSucceeded;
    private Action<ShopItemConfig, string> onPurchaseFailed;

    private Market market;
    readonly List<ShopItemConfig> shopData = new List<ShopItemConfig>();

    private ShopItemConfig currentItemBeingInPurchaseProcess;

    public ShopManager()
    {
        ServiceLocator.Find<ConfigurationManager>().Configure(this);
    }

    /// <summary>
    /// Purchase needs Init to have set market first.
    /// </summary>
    public void Init()
    {
        market = ServiceLocator.Find<Market>();
    }

    public void Setup(List<ShopItemConfig> configs)
    {
        // Replaces the list with a copy, so later changes to the passed list do not touch it.
        shopData.Clear();
        foreach (var config in configs)
        {
            shopData.Add(config);
        }
    }

    public void Purchase(ShopItemConfig itemConfig, Action<ShopItemConfig, string> onPurchaseSucceeded, Action<ShopItemConfig, string> onPurchaseFailed)
    {
        this.onPurchaseSucceeded = onPurchaseSucceeded;
        this.onPurchaseFailed = onPurchaseFailed;
        // Only one purchase is tracked; a second call before the first returns replaces the
        // callbacks and the item.
        currentItemBeingInPurchaseProcess = itemConfig;
        market.Purchase(itemConfig.sku, OnPurchaseSucceeded, OnPurchaseFailed);
    }

    void OnPurchaseSucceeded(string sku, string token)
    {
        onPurchaseSucceeded(GetConfigWithSku(sku), token);
    }

    void OnPurchaseFailed(string sku, string message)
    {
        onPurchaseFailed(GetConfigWithSku(sku), message);
    }

    public List<ShopItemConfig> GetSortedShopItems()
    {
        var sortedConfigs = new List<ShopItemConfig>(shopData);
        // Sorts ascending by id: ids 3, 1, 2 come back as 1, 2, 3, and shopData keeps its own
        // order.
        sortedConfigs.Sort((p1, p2) => p1.id - p2.id);

        return sortedConfigs;
    }

    public LuckyWheelPremiumShopConfig GetLuckyWheelPremiumShopConfig()
    {
        var config = shopData.Find(x => x.GetType() == typeof(LuckyWheelPremiumShopConfig));
        return config as LuckyWheelPremiumShopConfig;
    }

    private ShopItemConfig GetConfigWithSku(string sku)
    {
        return currentItemBeingInPurchaseProcess;
    }
}
