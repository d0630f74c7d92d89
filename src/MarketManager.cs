/*
 * Wraps a BazaarMarket instance for in-app purchases, store pages and rating. Callers set the RSA
 * key and SKU list, then call Init, which passes the key to the market's Setup and connects the
 * market's result callbacks to private handlers. A purchase stores the caller's success and
 * failure actions, resolves a position in skuList and asks the market to buy that SKU. The market
 * later reports back through OnPurchaseSuccessful or OnPurchaseFailed, which invoke the stored
 * actions. SKU details received from the market replace skuDetails, which GetCost reads by
 * position.
 */
using System;
using System.Collections.Generic;
using Norbevex.Foundation.Base;
using Norbevex.MarketManagement;
using UnityEngine;

public class MarketManager : Service
{
    /// <summary>
    /// Must be set through SetRSAKey before Init, because Init hands it to market.Setup.
    /// </summary>
    private string rsaKey;
    
    private Market market;
    private PurchaseResult lastPurchaseResult;
    private int lastSelectedIndex;
    private bool isInGetLastPurcahse;

    /// <summary>
    /// Hold the actions of the most recent Purchase call only; a later call replaces them, and they
    /// stay null until Purchase is first called.
    /// </summary>
    private Action<PurchaseResult> OnSucceedPurchase;
    private Action OnFailedPurchase;

    /// <summary>
    /// Positions in this list are the indexes that Subscribe and the index-based Purchase use.
    /// </summary>
    private List<string> skuList = new List<string>();
    /// <summary>
    /// Empty until the market reports SKU details; GetCost returns 0 in the meantime.
    /// </summary>
    private List<SkuDetail> skuDetails = new List<SkuDetail>();

#region InitMarket

    public MarketManager()
    {
        market = new BazaarMarket();
    }

    /// <summary>
    /// Order matters: call SetRSAKey beforehand, since the key is read here; the SKU list is
    /// forwarded again here, so a list set earlier through SetSkuList is kept.
    /// </summary>
    public void Init()
    {
        market.Setup(rsaKey);

        market.SetSKUList(skuList);
        market.OnPurchseSucceeded = OnPurchaseSuccessful;
        market.OnPurchaseFailed = OnPurchaseFailed;
        market.OnConsumeSucceeded = OnConsumeSuccessful;
        market.OnConsumeFailed = OnConsumeFailed;
        market.OnGetAllSkuDetails = OnGetAllSkuDetails;
        market.OnGetPendingPurchases = OnGetPurchasesSuccessful;
        market.OnQueryInventorySucceeded = OnGetSkuStatusFailed;
        market.OnQueryInventoryFailed = OnGetSkuStatusSuccessful;
    }

#endregion

    public string RsaKey()
    {
        return rsaKey;
    }

    public void SetRSAKey(string rsaKey)
    {
        this.rsaKey = rsaKey;
    }

    /// <summary>
    /// Keeps the same list reference and also forwards it to the market, which exists from
    /// construction, so calling this before or after Init both reach the market.
    /// </summary>
    public void SetSkuList(List<string> skuList)
    {
        this.skuList = skuList;
        market.SetSKUList(skuList);
    }

    /// <summary>
    /// lastSelectedItem is a position in skuDetails; once details exist it must be in range, or the
    /// list indexer throws.
    /// </summary>
    internal int GetCost(int lastSelectedItem)
    {
        if(skuDetails.Count == 0) return 0;
        return skuDetails[lastSelectedItem].price;
    }

    public void Consume()
    {
        Debug.Log("Consume last purchase");
        market.ConsumeLastPurchase();
    }

    public void Subscribe(int index)
    {
        market.Subscribe(skuList[index]);
    }

    public void GetPackageName()
    {
    }

    public void StoreExists()
    {
        market.IsStoreInstaled();
    }

    public void Rate()
    {
        market.Rate("com.norbevex.millionare");
    }

    public void OpenDeveloperPage()
    {
        var developerID = "DEVELOPER_ID";
        market.DeveloperPage(developerID);
    }

    public void OpenApplicationPage()
    {
        market.GamePage("info.norbevex.raltevo");
    }

    private void OnGetSkuStatusFailed(PurchaseResult obj)
    {
        
    }

    private void OnGetSkuStatusSuccessful(string obj)
    {
    }

    private void OnGetPurchasesSuccessful(List<PurchaseResult> obj)
    {
        // When isInGetLastPurcahse is set, each pass overwrites lastPurchaseResult, so it ends up
        // holding the final entry of the list.
        foreach (var PurchaseResult in obj)
        {
            if (isInGetLastPurcahse)
            {
                lastPurchaseResult = PurchaseResult;
            }

            string result = PurchaseResult.developerPayload + "," + PurchaseResult.orderId + "," +
                            PurchaseResult.packageName
                            + "," + PurchaseResult.productId + "," + PurchaseResult.purchaseState + ","
                            + PurchaseResult.purchaseTime + "," + PurchaseResult.purchaseToken + "," +
                            PurchaseResult.signature;
        }

        // Cleared after every report, so a capture covers one pending-purchase callback only.
        isInGetLastPurcahse = false;
    }

    private void OnPurchaseSuccessful(PurchaseResult obj)
    {
        Debug.Log("PURCHASE SUCCEED???");
        
        // Relies on Purchase having stored the action; invoking a null delegate throws
        // NullReferenceException.
        OnSucceedPurchase.Invoke(obj);
    }

    private void OnPurchaseFailed(string obj)
    {
        Debug.Log($"PURCHASE FAILED???");
        Debug.Log(obj);
        OnFailedPurchase.Invoke();
    }

    private void OnGetAllSkuDetails(List<SkuDetail> skuDetails)
    {
        var result = "";
        foreach (SkuDetail skuDetail in skuDetails)
        {
            // Builds one comma-separated line per SKU, logged as a whole below.
            result += skuDetail.currencySymbol + "," + skuDetail.description + "," + skuDetail.price + "," +
                      skuDetail.priceString + "," + skuDetail.sku + "," + skuDetail.title + "," + skuDetail.type +
                      "\n";
        }

        Debug.Log("result : " + result);

        // Replaces the stored list with the market's list rather than merging the two.
        this.skuDetails = skuDetails;
    }

    private void OnConsumeSuccessful()
    {
    }

    private void OnConsumeFailed(string obj)
    {
    }

    public void Purchase(string sku, Action<PurchaseResult> OnSucceedPurchase, Action OnFailedPurchase)
    {
        this.OnSucceedPurchase = OnSucceedPurchase;
        this.OnFailedPurchase = OnFailedPurchase;

        // Gives -1 for an unknown SKU, so the sku must be in skuList for the later skuList[index]
        // lookup to succeed.
        lastSelectedIndex = GetIndexWithSku(sku);
        Debug.Log("Start Purchase " + sku);

        OnSucceedCheckPurchase();
    }

    /// <summary>
    /// Linear search by string equality; duplicates resolve to the earliest position, and an absent
    /// sku gives -1.
    /// </summary>
    public int GetIndexWithSku(string sku)
    {
        for (int i = 0; i < skuList.Count; i++)
        {
            if (skuList[i] == sku) return i; 
        }

        return -1;
    }
    /// <summary>
    /// index must be a valid position in skuList; shopItemId is only logged.
    /// </summary>
    public void Purchase(int index,string shopItemId, Action<PurchaseResult> OnSucceedPurchase, Action OnFailedPurchase)
    {
        this.OnSucceedPurchase = OnSucceedPurchase;
        this.OnFailedPurchase = OnFailedPurchase;
        
        
        lastSelectedIndex = index;
        Debug.Log("Start Purchase " + shopItemId);

        OnSucceedCheckPurchase();
    }

    private void OnFailureCheckPurchase(string response)
    {
        OnFailedPurchase.Invoke();
    }


    /// <summary>
    /// Both Purchase overloads end here and go straight to the market purchase with the stored
    /// index.
    /// </summary>
    private void OnSucceedCheckPurchase()
    {
        Purchase(lastSelectedIndex);
    }

    private void Purchase(int index)
    {
        Debug.Log("alan bayad bere ke purchase kone + " + index + " : " + skuList[index]);

        // Asks the market to buy the SKU at that position; the outcome arrives later through the
        // callbacks wired in Init.
        market.Purchase(skuList[index],
            "my payload",
            false);
    }
}
