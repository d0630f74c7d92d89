/*
 * Builds the shop popup from a list of item configs and relays purchase results to the caller.
 * Setup makes tiles from the prefabs in two panels: a short one holding only flagged items and a
 * full one holding every big and small item. It shows the short panel first and sends a shop-open
 * event, and the more button swaps to the full panel and sends a second event. Each tile's buy
 * button routes through ShopManager, and the caller's callbacks receive the result.
 */
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Logging;
using Norbevex.Foundation.Base.PersistentData;
using SeganX;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Popup_Shop : UIState
{
    public ShopBigItem bigItemPrefab;
    public ShopSmallItem smallItemPrefab;
    public Transform smallBig_bigItemGridLayout;
    public Transform smallBig_smallItemGridLayout;
    public Transform all_bigItemGridLayout;
    public Transform all_smallItemGridLayout;
    public GameObject smallBigItemsPanel;
    public GameObject allItemsPanel;
    private List<ShopItemConfig> configs;
    private Action<ShopItemConfig, string> onPurchaseSucceeded;
    private Action<ShopItemConfig, string> onPurchaseFailed;
    private Action onCloseShop;

    public string pageName;
    private string pageSource;
    private string activitySource;

    public Popup_Shop Setup(List<ShopItemConfig> configs, Action<ShopItemConfig, string> onPurchaseSucceeded, Action<ShopItemConfig, string> onPurchaseFailed, string pageName, string pageSource)
    {
        this.configs = configs;
        this.onPurchaseSucceeded = onPurchaseSucceeded;
        this.onPurchaseFailed = onPurchaseFailed;
        this.pageName = pageName;
        this.pageSource = pageSource;
        // The more button's shop-open event carries the same activity source as the first one.
        this.activitySource = "normal";

        ServiceLocator.Find<SoundManager>().PlayGeneralClick();

        // The type test is exact, so a config whose runtime type is neither BigShopItemConfig nor
        // SmallShopItemConfig, subclasses included, gets no tile; tiles follow the list's order.
        foreach (var config in configs)
        {
            if (config.GetType() == typeof(BigShopItemConfig))
            {
                BigShopItemConfig bigConfig = (BigShopItemConfig)config;
                Instantiate(bigItemPrefab, all_bigItemGridLayout).Setup(bigConfig, OnBuyButton);

                // A flagged item gets a second, separate tile in the short panel, and both tiles
                // are wired to OnBuyButton.
                if (bigConfig.isShowInSmallBigPanel)
                {
                    Instantiate(bigItemPrefab, smallBig_bigItemGridLayout).Setup(bigConfig, OnBuyButton);
                }

            }
            else if (config.GetType() == typeof(SmallShopItemConfig))
            {
                SmallShopItemConfig smallConfig = (SmallShopItemConfig)config;
                Instantiate(smallItemPrefab, all_smallItemGridLayout).Setup(smallConfig, OnBuyButton);

                if (smallConfig.isShowInSmallBigPanel)
                {
                    Instantiate(smallItemPrefab, smallBig_smallItemGridLayout).Setup(smallConfig, OnBuyButton);
                }
            }
        }

        smallBigItemsPanel.SetActive(true);
        allItemsPanel.SetActive(false);

        ServiceLocator.Find<EventManager>().Propagate(new ShopOpenEvent(1, pageName, pageSource, "normal"), this);

        return this;
    }

    public void SetOnCloseShopListener(Action action)
    {
        onCloseShop = action;
    }

    public void MoreButton()
    {
        smallBigItemsPanel.SetActive(false);
        allItemsPanel.SetActive(true);

        // Differs from Setup's event only in the first argument, 2 instead of 1.
        ServiceLocator.Find<EventManager>().Propagate(new ShopOpenEvent(2, pageName, pageSource, activitySource), this);
    }

    public void CloseButton()
    {
        // Close and Back both run onCloseShop, which stays null unless SetOnCloseShopListener was
        // called.
        Close();
        if (onCloseShop != null)
        {
            onCloseShop();
        }
    }

    public override void Back()
    {
        base.Back();
        if (onCloseShop != null)
        {
            onCloseShop();
        }
    }

    public void OnBuyButton(ShopItemConfig purchasedItemConfig)
    {
        // When offline, a message is logged but the purchase request still goes out.
        if (!Utilities.IsConnectedToInternet())
        {
            ServiceLocator.Find<InGameMessageLogger>().Log("باید به اینترنت وصل باشید.");
        }

        ServiceLocator.Find<ShopManager>().Purchase(purchasedItemConfig, OnSucceedMarketPurchase, OnFailedMarketPurchase);
        ServiceLocator.Find<SoundManager>().PlayGeneralClick();
    }

    void OnSucceedMarketPurchase(ShopItemConfig itemConfig, string token)
    {
        // The caller's callback runs before CustomOfferManager is told and data is saved; the
        // popup stays open.
        onPurchaseSucceeded(itemConfig, token);
        ServiceLocator.Find<CustomOfferManager>().ShopItemPurchased(itemConfig);
        ServiceLocator.Find<PersistentDataManager>().Save();
    }

    void OnFailedMarketPurchase(ShopItemConfig itemConfig, string message)
    {
        // Only logs and forwards; the popup stays open after a failure.
        Debug.Log("Shop failed! SKU " + itemConfig.sku);
        onPurchaseFailed(itemConfig, message);
    }
}
