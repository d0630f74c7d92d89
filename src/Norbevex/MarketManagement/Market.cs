/*
 * Abstract contract for an in-app store backend, built on Service. Subclasses implement the
 * purchase, consume, inventory, SKU-detail and store-page operations. Most operations return
 * nothing and report their outcome through the public callback fields.
 */
using System;
using System.Collections.Generic;
using Norbevex.Foundation.Base;
namespace Norbevex.MarketManagement
{
    public abstract class Market : Service
    {
        /// <summary>
        /// Each callback starts as an empty lambda, so a subclass can invoke it without a null
        /// check before any listener is assigned. These are plain fields, so assigning with =
        /// replaces the handler, while += chains handlers.
        /// </summary>
        public System.Action<PurchaseResult> OnPurchseSucceeded = (PurchaseResult a) => {};
        public System.Action<string> OnPurchaseFailed = (string a) => {};
        public System.Action OnConsumeSucceeded = () => {};
        public System.Action<string> OnConsumeFailed = (string a) => {};
        public System.Action<PurchaseResult> OnQueryInventorySucceeded = (PurchaseResult a) => {};
        public System.Action<string> OnQueryInventoryFailed = (string a) => {};
        public System.Action<List<PurchaseResult>> OnGetPendingPurchases = (List<PurchaseResult> a) => {};
        public System.Action<List<SkuDetail>> OnGetAllSkuDetails = (List<SkuDetail> a) => {};

        public abstract void Setup(string RSA);
        public abstract void Init();
        public abstract void SetSKUList(List<string> skuList);
        public abstract void Purchase(string sku, string payload, bool isConsume);
        public abstract void QueryInventory();
        public abstract void GetSkuDetails();
        public abstract void ConsumeLastPurchase();
        public abstract void Consume(PurchaseResult purchase);
        public abstract void Subscribe(string sku);
        public abstract bool IsStoreInstaled();
        public abstract void Rate(string packageName);
        public abstract void GamePage(string packageName);
        public abstract void DeveloperPage(string developerId);
    }
}
