/*
 * Serializable description of one store product. Only currencySymbol has a default, so the other
 * strings stay null until set.
 */
using System;
namespace Norbevex.MarketManagement
{
    [Serializable]
    public class SkuDetail
    {
        public string sku;
        public string title;
        public string priceString;
        public int price;
        public ProductType type;
        public string currencySymbol = "";
        public string description;
    }
}
