/*
 * A shop tile for a small item that shows its name, image, coins and badge, fills either the plain
 * price or the discounted price labels, and sends the stored config to the buy callback when
 * tapped.
 */
using RTLTMPro;
using System;
using UnityEngine;
using UnityEngine.Events;

public class ShopSmallItem : ShopItem
{
    public RTLTextMeshPro coinText;
    public RTLTextMeshPro itemNameText;
    public UnityEngine.UI.Image itemImage;
    public RTLTextMeshPro priceText;

    public RTLTextMeshPro mainPrice;
    public RTLTextMeshPro currentPrice;
    public RTLTextMeshPro discountAmountLabel;
    public RTLTextMeshPro badgeText;
    public GameObject badgeObject;

    public UnityEvent OnNoDiscountAvailable;
    public UnityEvent OnDiscountAvailable;

    private SmallShopItemConfig config;

    private Action<ShopItemConfig> buyButtonCallback;

    public override ShopItem Setup(ShopItemConfig config, Action<ShopItemConfig> buyButtonCallback)
    {
        // The direct cast throws if the config is not a SmallShopItemConfig.
        this.config = (SmallShopItemConfig)config;
        this.buyButtonCallback =  buyButtonCallback;

        itemNameText.text = config.displayName;
        itemImage.sprite = config.image;

        coinText.text = config.coinReward.ToString("N0");

        badgeText.text = config.tagDescription;
        badgeObject.SetActive(config.displayTag);

        if (config.HasDiscount)
        {
            SetupAndEnableDiscountedPriceLabel();
        }
        else
        {
            // The plain price text is set only here; with a discount, the main, current and
            // percent labels show instead, and the matching UnityEvent lets listeners toggle them.
            SetupAndEnableNoDiscountedPriceLabels();
        }

        return this;
    }

    private void SetupAndEnableNoDiscountedPriceLabels()
    {
        priceText.text = config.mainPrice.ToString("N0") + " تومان";
        OnNoDiscountAvailable.Invoke();
    }

    private void SetupAndEnableDiscountedPriceLabel()
    {
        mainPrice.text = config.mainPrice.ToString("N0");
        currentPrice.text = config.CurrentPrice.ToString("N0");
        discountAmountLabel.text = config.DiscountInPercent + "%";
        OnDiscountAvailable.Invoke();
    }

    public override void BuyButton()
    {
        // The callback receives the config cast in Setup.
        buyButtonCallback(config);
    }
}
