/*
 * A shop tile for a big item. Setup writes the name, image, coin count, four free-reward counts,
 * badge and price into the labels, then fires one of two UnityEvents depending on whether a
 * discount applies. The buy button passes the stored config back to the callback it was given.
 */
using RTLTMPro;
using System;
using UnityEngine;
using UnityEngine.Events;

public class ShopBigItem : ShopItem
{
    public RTLTextMeshPro coinText;
    public RTLTextMeshPro freeUndoText;
    public RTLTextMeshPro freeLevelText;
    public RTLTextMeshPro freeMoreCardsText;
    public RTLTextMeshPro freeWildCardsText;
    public RTLTextMeshPro badgeText;
    public RTLTextMeshPro itemNameText;
    public UnityEngine.UI.Image itemImage;
    public GameObject badgeObject;
    public RTLTextMeshPro priceText;

    public RTLTextMeshPro mainPrice;
    public RTLTextMeshPro currentPrice;
    public RTLTextMeshPro discountAmountLabel;

    public UnityEvent OnNoDiscountAvailable;
    public UnityEvent OnDiscountAvailable;

    private BigShopItemConfig config;

    private Action<ShopItemConfig> buyButtonCallback;

    public override ShopItem Setup(ShopItemConfig config, Action<ShopItemConfig> buyButtonCallback)
    {
        // Setup expects a BigShopItemConfig: the reward and badge fields are read through this
        // cast field, while name, price and image come from the base parameter.
        this.config = config as BigShopItemConfig;
        this.buyButtonCallback = buyButtonCallback;

        // The no-discount branch writes this text again; with a discount, the separate main,
        // current and percent labels carry the price.
        priceText.text = config.mainPrice.ToString("N0") + " تومان";

        itemNameText.text = config.displayName;
        itemImage.sprite = config.image;

        coinText.text = config.coinReward.ToString("N0");
        freeUndoText.text = this.config.freeUndoReward.ToString();
        freeLevelText.text = this.config.freeLevelReward.ToString();
        freeMoreCardsText.text = this.config.freeMoreCardsReward.ToString();
        freeWildCardsText.text = this.config.freeWildCardsReward.ToString();

        badgeText.text = this.config.tagDescription;
        badgeObject.SetActive(config.displayTag);

        if (config.HasDiscount)
        {
            SetupAndEnableDiscountedPriceLabel();
        }
        else
        {
            SetupAndEnableNoDiscountedPriceLabels();
        }

        return this;
    }

    private void SetupAndEnableNoDiscountedPriceLabels()
    {
        priceText.text = config.mainPrice.ToString("N0") + " تومان";
        // Which labels show is left to the objects listening on these events.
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
        buyButtonCallback(config);
    }
}
