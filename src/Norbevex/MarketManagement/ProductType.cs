/*
 * Sorts store products into consumables and subscriptions.
 */
namespace Norbevex.MarketManagement
{
    public enum ProductType
    {
        Consumable,
        Subscription
    }
}
