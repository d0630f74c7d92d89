/*
 * Base for shop tiles: Popup_Shop fills each through Setup, and BuyButton reports it back.
 */
using System;
using UnityEngine;

public abstract class ShopItem : MonoBehaviour
{
    public abstract ShopItem Setup(ShopItemConfig config, Action<ShopItemConfig> buyButtonCallback);

    public abstract void BuyButton();
}
