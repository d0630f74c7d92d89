/// <summary>
/// A bundle offered by the live-ops special offer; the shop screen does not list it.
/// </summary>
public class LiveOpsSpecialOfferConfig : BigShopItemConfig { }
