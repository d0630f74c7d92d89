/*
 * Serializable record of one store purchase. Its string fields default to empty and purchaseState
 * to -1, so unset fields are never null.
 */
using System;
namespace Norbevex.MarketManagement
{
    [Serializable]
    public class PurchaseResult
    {
        public string orderId = "";
        public string packageName = "";
        public string productId = "";
        public string purchaseTime = "";
        public int purchaseState = -1;
        public string purchaseToken = "";
        public string developerPayload = "";
        public string signature = "";
    }
}
