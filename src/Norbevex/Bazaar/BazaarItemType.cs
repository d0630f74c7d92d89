namespace Norbevex.Bazaar
{
    /// <summary>
    /// The store reports subscriptions as "subs"; every other item is consumable.
    /// </summary>
    public enum BazaarItemType
    {
        Consumable,
        Subscription
    }
}
