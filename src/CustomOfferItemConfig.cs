/*
 * Same purchase flow as the big shop bundle, but with its own copy of Apply and Failed instead of
 * calling the base. Success grants coins and each free item to the inventory, propagates a success
 * event tagged "special" and four bonus events with source "special", and stores 1 under the sku
 * in PlayerPrefs. Failure only propagates a failed event tagged "special".
 */
using Norbevex.Foundation.Base;
using Solitaire.Utiltiy.Base;
using UnityEngine;

public class CustomOfferItemConfig : BigShopItemConfig
{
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
        // Price and exchange rate follow the base bundle: CurrentPrice over 10000, so 4990 is
        // reported as 0.499.
        eventManager.Propagate(
            new PurchaseSuccessEvent(designType, pageNumber, pageName, pageSource, "special", sku,
                eventId, storeToken, coinReward, "bundle", CurrentPrice / 10000f, 10000, freeWildCardsReward,
                freeMoreCardsReward, freeLevelReward, freeUndoReward, coinReward), this);
        eventManager.Propagate(new BonusEvent("button", "undo_move", 1, "special"), this);
        eventManager.Propagate(new BonusEvent("button", "free_entry", 1, "special"), this);
        eventManager.Propagate(new BonusEvent("button", "more_cards", 1, "special"), this);
        eventManager.Propagate(new BonusEvent("button", "baba_card", 1, "special"), this);

        // The flag is stored last, after the inventory grants and all five events.
        PlayerPrefs.SetInt(sku, 1);
    }

    /// <summary>
    /// Failure leaves the inventory and the PlayerPrefs flag untouched.
    /// </summary>
    public override void Failed(int pageNumber, string pageName, string pageSource)
    {
        var eventId = MathExtra.UniqueNumberString();
        ServiceLocator.Find<EventManager>().Propagate(
            new PurchaseFailedEvent(designType, pageNumber, pageName, pageSource, "special", sku,
                eventId, coinReward, "bundle", CurrentPrice / 10000f, 10000, freeWildCardsReward,
                freeMoreCardsReward, freeLevelReward, freeUndoReward, coinReward), this);
    }
}
