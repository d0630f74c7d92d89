/// <summary>
/// A coins-only item; the shop lays it out as a small tile.
/// </summary>
public class SmallShopItemConfig : ShopItemConfig { }
