/*
 * Displays one custom offer's prices and rewards and runs its purchase through ShopManager. Setup
 * stores the caller's callbacks and page tags, fills the labels and sends a shop-open event tagged
 * "special". The buy button then starts a purchase whose result closes the popup either way:
 * success is first recorded by CustomOfferManager and saved, failure is reported through the
 * config and onCancel.
 */
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.PersistentData;
using RTLTMPro;
using SeganX;
using System;
using UnityEngine.UI;

public class Popup_CustomOffer : UIState
{
    public RTLTextMeshPro coinAmount;
    public RTLTextMeshPro mainPrice;
    public RTLTextMeshPro currentPrice;
    public RTLTextMeshPro freeWildCard;
    public RTLTextMeshPro freeMoreCard;
    public RTLTextMeshPro freeEntry;
    public RTLTextMeshPro freeUndo;

    CustomOfferItemConfig itemConfig;
    /// <summary>
    /// These no-op defaults are replaced by whatever Setup receives.
    /// </summary>
    private Action<ShopItemConfig, string> onPurchaseSucceeded = new Action<ShopItemConfig, string>((a, b) => { });
    private string pageName;
    private string pageSource;
    private Action onCancel = new Action(() => { });

    public void Setup(CustomOfferItemConfig itemConfig, Action<ShopItemConfig, string> onPurchaseSucceeded, Action onCancel, string pageName, string pageSource)
    {
        this.itemConfig = itemConfig;
        this.onPurchaseSucceeded = onPurchaseSucceeded;
        this.onCancel = onCancel;
        this.pageName = pageName;
        this.pageSource = pageSource;

        // N0 adds group separators and drops decimals, following the current culture.
        coinAmount.text = itemConfig.coinReward.ToString("N0");
        mainPrice.text = itemConfig.mainPrice.ToString("N0");
        currentPrice.text = itemConfig.CurrentPrice.ToString("N0");
        freeWildCard.text = itemConfig.freeWildCardsReward.ToString();
        freeMoreCard.text = itemConfig.freeMoreCardsReward.ToString();
        freeEntry.text = itemConfig.freeLevelReward.ToString();
        freeUndo.text = itemConfig.freeUndoReward.ToString();
        ServiceLocator.Find<EventManager>().Propagate(new ShopOpenEvent(1, pageName, pageSource, "special"), this);
    }

    public void OnTapBuyButton()
    {
        ServiceLocator.Find<ShopManager>().Purchase(itemConfig, OnPurchaseSucceeded, OnPurchaseFailed);
    }

    void OnPurchaseSucceeded(ShopItemConfig config, string token)
    {
        // The offer manager hears of the purchase before the caller's callback runs, and the save
        // follows both.
        ServiceLocator.Find<CustomOfferManager>().CustomOfferPurchased(config);
        onPurchaseSucceeded(config, token);
        ServiceLocator.Find<PersistentDataManager>().Save();
        Back();
    }

    void OnPurchaseFailed(ShopItemConfig config, string message)
    {
        itemConfig.Failed(1, pageName, pageSource);
        Back();
        onCancel();
    }

    public void OnTapCloseButton()
    {
        // Closing and failing both run onCancel after Back.
        Back();
        onCancel();
    }
}
