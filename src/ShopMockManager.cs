/*
 * A test harness that opens the shop with "mock" page tags and prints each successful purchase's
 * type, id, sku and token into a text field, one per line; its failure handler does nothing.
 */
using SeganX;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Norbevex.Foundation.Base;

public class ShopMockManager : MonoBehaviour
{
    public Text response;

    public void OpenPopup()
    { 
        List<ShopItemConfig> sortedShopItem = ServiceLocator.Find<ShopManager>().GetSortedShopItems();
        ServiceLocator.Find<UIManager>().OpenPopup<Popup_Shop>().Setup(sortedShopItem, SucceedPurchase, FailedPurchase, "mock", "mock");
    }

    void SucceedPurchase(ShopItemConfig shopItemConfig, string token)
    {
        string result = "";
        // GetType prints the runtime type's full name.
        result += shopItemConfig.GetType() + "\n";
        result += shopItemConfig.id + "\n";
        result += shopItemConfig.sku + "\n";
        result += token;
        response.text = result;
    }

    void FailedPurchase(ShopItemConfig shopItemConfig, string token)
    {
    }
}
