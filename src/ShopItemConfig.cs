using Norbevex.Foundation.Base;
using Solitaire.Utiltiy.Base;
using UnityEngine;

/// <summary>
/// One item of the store, sold through the market under its sku. Prices are in the store's
/// currency; a discountedPrice of 0 means the item is sold at its main price.
/// </summary>
public class ShopItemConfig : ScriptableObject
{
    public int id;
    public string sku;
    public int sequenceId;
    public string displayName;
    public Sprite image;
    public int coinReward;
    public int mainPrice;
    public int discountedPrice;
    public string tagDescription;
    public bool displayTag;
    public bool isShowInSmallBigPanel;
    public string designType;

    public bool HasDiscount => discountedPrice > 0;

    public int CurrentPrice => HasDiscount ? discountedPrice : mainPrice;

    /// <summary>
    /// Whole percent off the main price, rounded down: 99900 discounted to 79900 gives 20.
    /// </summary>
    public int DiscountInPercent => (mainPrice - CurrentPrice) * 100 / mainPrice;

    /// <summary>
    /// Grants the coins, then reports the purchase with the same 10000-unit price scale as the
    /// bundles.
    /// </summary>
    public virtual void Apply(int pageNumber, string pageName, string pageSource, string storeToken)
    {
        ServiceLocator.Find<ConsumableInventory>().Add(new ConsumableCoin(), coinReward);
        ServiceLocator.Find<EventManager>().Propagate(
            new PurchaseSuccessEvent(designType, pageNumber, pageName, pageSource, "normal_coin", sku,
                MathExtra.UniqueNumberString(), storeToken, coinReward, "coin", CurrentPrice / 10000f, 10000, 0, 0, 0, 0,
                coinReward), this);
    }

    /// <summary>
    /// A failure grants nothing and only reports the purchase payload with a new event id.
    /// </summary>
    public virtual void Failed(int pageNumber, string pageName, string pageSource)
    {
        ServiceLocator.Find<EventManager>().Propagate(
            new PurchaseFailedEvent(designType, pageNumber, pageName, pageSource, "normal_coin", sku,
                MathExtra.UniqueNumberString(), coinReward, "coin", CurrentPrice / 10000f, 10000, 0, 0, 0, 0,
                coinReward), this);
    }
}
