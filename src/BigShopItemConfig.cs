/*
 * Handles the outcome of a bundle purchase. On success, Apply adds the coin reward and each free
 * item count to the consumable inventory, propagates one purchase-success event and four bonus
 * events through the event manager, and then stores 1 in PlayerPrefs under the sku. On failure,
 * Failed only propagates a purchase-failed event and changes no inventory or saved flag. Both look
 * up their services through ServiceLocator on every call.
 */
using Norbevex.Foundation.Base;
using Solitaire.Utiltiy.Base;
using UnityEngine;

public class BigShopItemConfig : ShopItemConfig
{
    public int freeMoreCardsReward;
    public int freeWildCardsReward;
    public int freeUndoReward;
    public int freeLevelReward;

    public override void Apply(int pageNumber, string pageName, string pageSource, string storeToken)
    {
        ConsumableInventory consumableInventory = ServiceLocator.Find<ConsumableInventory>();
        consumableInventory.Add(new ConsumableCoin(), coinReward);
        consumableInventory.Add(new ConsumableUndo(), freeUndoReward);
        consumableInventory.Add(new ConsumableLevelEntry(), freeLevelReward);
        consumableInventory.Add(new ConsumableMoreCards(), freeMoreCardsReward);
        consumableInventory.Add(new ConsumableWildCard(), freeWildCardsReward);
        var eventId = MathExtra.UniqueNumberString();
        var justPurchased = PlayerPrefs.GetInt(sku, 0);
        var eventManager = ServiceLocator.Find<EventManager>();
        // Price is sent as CurrentPrice divided by 10000, with 10000 as the exchange rate, so a
        // stored 19900 is reported as 1.99; coinReward fills both the amount and the coin amount.
        eventManager.Propagate(
            new PurchaseSuccessEvent(designType, pageNumber, pageName, pageSource, "normal_bundle", sku,
                eventId, storeToken, coinReward, "bundle", CurrentPrice / 10000f, 10000, freeWildCardsReward,
                freeMoreCardsReward, freeLevelReward, freeUndoReward, coinReward), this);
        // Each bonus event reports an activity step of 1 with source "shop", whatever the reward
        // counts were.
        eventManager.Propagate(new BonusEvent("button", "undo_move", 1, "shop"), this);
        eventManager.Propagate(new BonusEvent("button", "free_entry", 1, "shop"), this);
        eventManager.Propagate(new BonusEvent("button", "more_cards", 1, "shop"), this);
        eventManager.Propagate(new BonusEvent("button", "baba_card", 1, "shop"), this);

        PlayerPrefs.SetInt(sku, 1);
    }

    public override void Failed(int pageNumber, string pageName, string pageSource)
    {
        var eventId = MathExtra.UniqueNumberString();
        ServiceLocator.Find<EventManager>().Propagate(
            new PurchaseFailedEvent(designType, pageNumber, pageName, pageSource, "normal_bundle", sku,
                eventId, coinReward, "bundle", CurrentPrice / 10000f, 10000, freeWildCardsReward,
                freeMoreCardsReward, freeLevelReward, freeUndoReward, coinReward), this);
    }
}
