/*
 * Challenge-screen HUD that shows the coin stock and opens the shop from the plus icon, refreshing
 * the label after a purchase. It also opens the pause menu, whose back-to-map action saves data
 * and loads the map scene.
 */
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.PersistentData;
using RTLTMPro;
using SeganX;
using UnityEngine;


public class ChallengeHudPresenter : MonoBehaviour
{
    public RTLTextMeshPro coinValueLabel;


    public void Setup() {
        UpdateCoinLabel();
    }

    public void UpdateCoinLabel() {
        // N0 adds group separators and drops decimals, e.g. 12500 shows as "12,500" under an
        // English culture.
        coinValueLabel.text = ServiceLocator.Find<ConsumableInventory>().GetStockNumber(new ConsumableCoin()).ToString("N0");
    }

    public void OnClickPlusIcon() {
        ServiceLocator.Find<UIManager>()
            .OpenPopup<Popup_Shop>()
            .Setup(ServiceLocator.Find<ShopManager>().GetSortedShopItems(), Success, Failed, "map_challenge", "button");
    }

    void Success(ShopItemConfig item, string purchaseToken) {
        item.Apply(1, "challenge", "button", purchaseToken);
        UpdateCoinLabel();
    }

    void Failed(ShopItemConfig item, string message) {
        item.Failed(1, "challenge", "button");
    }

    public void GoToMap() {
        // Persistent data is saved and the analytics challenge flag cleared before the scene
        // change starts.
        ServiceLocator.Find<PersistentDataManager>().Save();
        ServiceLocator.Find<AdjustAnalyticsManager>().ResetIsChallenge();
        ServiceLocator.Find<SceneLoadingManager>()
            .GoToScene(SceneName.Hub, SceneName.MapSaga, null);
    }

    public void OnClickSettings() {
        ServiceLocator
            .Find<UIManager>()
            .OpenPopup<Popup_PauseMenu>()
            .Setup()
            .SetBackToMap(GoToMap);
        ServiceLocator.Find<SoundManager>().PlayGeneralClick();
    }
}
