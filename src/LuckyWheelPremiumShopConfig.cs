/// <summary>
/// The sku of the premium lucky-wheel spin; the wheel grants its own reward.
/// </summary>
public class LuckyWheelPremiumShopConfig : ShopItemConfig { }
