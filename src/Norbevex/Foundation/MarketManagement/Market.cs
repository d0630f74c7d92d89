using System;
using Norbevex.Foundation.Base;

namespace Norbevex.Foundation.MarketManagement
{
    /// <summary>
    /// The store the game sells through. Purchase reports (sku, purchase token) on success and
    /// (sku, error) on failure.
    /// </summary>
    public interface Market : Service
    {
        void Init();
        void Purchase(string sku, Action<string, string> onPurchaseSucceeded, Action<string, string> onPurchaseFailed);
        int MarketId();
    }
}
