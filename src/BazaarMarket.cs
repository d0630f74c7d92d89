/*
 * Runs an in-app purchase through BazaarBridge and confirms it with a server before reporting
 * success. Init must run before a purchase, because it points the bridge's result callbacks at
 * this class. Purchase stores the caller's two callbacks and starts the store flow. A success from
 * the bridge is checked by an HTTP GET through ServerConnection, and only a purchase the server
 * accepts is consumed and passed on with the server's token.
 */
using System;
using System.Collections.Generic;
using Norbevex.Bazaar;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Base.Server;
using Norbevex.Foundation.MarketManagement;
using UnityEngine;

public class BazaarMarket : Market, Service
{
    /// <summary>
    /// Each access reads BazaarBridge.Instance again instead of keeping a reference.
    /// </summary>
    private BazaarBridge BazaarBridge
    {
        get { return BazaarBridge.Instance; }
    }

    public BazaarMarket()
    {
        ServiceLocator.Find<ConfigurationManager>().Configure(this);
    }

    public void SetRsaKey(string rsaKey) =>
        BazaarBridge.SetRSAKey(rsaKey);
    public void SetSkuList(List<string> skuList) =>
        BazaarBridge.SetSKUList(skuList);
    public void Init()
    {
        BazaarBridge.OnPurchseSucceeded = OnBazaarPurchaseSucceeded;
        BazaarBridge.OnPurchaseFailed = OnBazaarPurchaseFailed;
    }

    /// <summary>
    /// Only one pair of callbacks is held, and each Purchase call replaces it. The result of an
    /// earlier purchase that is still running therefore goes to the latest caller's callbacks.
    /// </summary>
    private Action<string, string> onPurchaseSucceeded;
    private Action<string, string> onPurchaseFailed;

    public void Purchase(string sku, Action<string, string> onPurchaseSucceeded, Action<string, string> onPurchaseFailed)
    {
        this.onPurchaseSucceeded = onPurchaseSucceeded;
        this.onPurchaseFailed = onPurchaseFailed;
        BazaarBridge.Purchase(sku, "My Payload");
    }

    private void OnBazaarPurchaseSucceeded(BazaarPurchaseReceipt item)
    {
        // A store success is not reported yet; the receipt's productId and purchaseToken go to the
        // server check first.
        VerifyPurchase(item.productId, item.purchaseToken);
    }

    private void OnBazaarPurchaseFailed(string sku, string error)
    {
        onPurchaseFailed(sku, error);
    }

    private void VerifyPurchase(string sku, string token)
    {
        var request = new HTTPRequestBuilder()
            .SetType(HTTPRequestType.GET)
            .SetURL($"https://verify.store-check.example/api/v1/market/MCB/verify/com.example.puzzlegame/sku/{sku}/token/{token}")
            .Build();
        ServiceLocator.Find<ServerConnection>()
            .Request(request,
                response => { PurchaseVerificationSucceeded(sku, response); },
                response => { PurchaseVerificationFailed(sku, response); });
    }

    private void PurchaseVerificationSucceeded(string sku, string rawResponse)
    {
        var jsonResponse = Norbevex.Bazaar.NiceJson.JsonNode.ParseJsonString(rawResponse);
        // The reply counts as verified only when msg equals ok in any letter case and data holds a
        // token. Anything else is handled like a failed request.
        if (!jsonResponse["msg"].ToString().ToLower().Equals("ok") || !jsonResponse.ContainsKey("data") ||
            !jsonResponse["data"].ContainsKey("token"))
        {
            PurchaseVerificationFailed(sku, rawResponse);
            return;
        }

        var token = (string)jsonResponse["data"]["token"];

        Debug.Log("Verification Succeeded");
        // The purchase is consumed before the caller hears of success. The token handed to
        // onPurchaseSucceeded is the one from the server reply, not the store's purchaseToken.
        Consume(sku);
        onPurchaseSucceeded(sku, token);
    }

    private void PurchaseVerificationFailed(string sku, string rawResponse)
    {
        // The server reply is dropped, and the caller gets a fixed message naming the SKU.
        onPurchaseFailed(sku, $"Purchase verification failed for SKU: {sku}");
    }

    private void Consume(string sku)
    {
        BazaarBridge.Consume(sku);
    }

    public string MarketName()
    {
        return "CB";
    }

    public int MarketId()
    {
        return 1;
    }
}
