/*
 * Wraps a Java purchase plugin for Unity on Android behind a singleton MonoBehaviour. Public calls
 * such as Purchase, Consume and QueryInventory first check that the store package is installed and
 * that the SKU is known. They then call static Java methods, passing this GameObject's name and
 * the names of the private methods that take the result. Those methods parse the returned JSON
 * into BazaarPurchaseReceipt and BazaarItemInfo objects, update the shared productList and
 * pendingPurchaseList, and forward results to the assignable callbacks. lastSku carries the SKU
 * from a purchase or consume request to its answer, and productList must be filled through
 * SetSKUList before QueryInventory or Purchase can succeed.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Norbevex.Bazaar.NiceJson;

namespace Norbevex.Bazaar
{
	public class BazaarBridge : MonoBehaviour
	{
		/// <summary>
		/// Passed to the plugin with each query, purchase and consume call; SetRSAKey replaces it.
		/// </summary>
		private string privateKey = "";
		/// <summary>
		/// Receipts of purchases not yet consumed. It is refilled from the pendingList of an
		/// inventory answer, grows on a purchase success and shrinks on a consume success.
		/// </summary>
		private List<BazaarPurchaseReceipt> pendingPurchaseList = new List<BazaarPurchaseReceipt>();
		/// <summary>
		/// Known products. Purchases, consumes and incoming receipts are checked against it, and
		/// its SKUs are sent to the plugin as a comma-joined string.
		/// </summary>
		private List<BazaarItemInfo> productList = new List<BazaarItemInfo>();

		/// <summary>
		/// Set by QueryInventory to choose which callback the next QueryInventorySucceed answer
		/// fires; both are cleared once a non-empty answer is handled.
		/// </summary>
		private bool isGetPendingPurchase = false;
		private bool isGetQueryInventory = false;

		/// <summary>
		/// Invoked from the answer methods after a null check; the failure callbacks receive
		/// lastSku and the error text.
		/// </summary>
		private System.Action<string, string> onConsumeFailed;
		private System.Action<BazaarPurchaseReceipt> onConsumeSucceeded;
		private System.Action<string, string> onPurchaseFailed;
		private System.Action<BazaarPurchaseReceipt> onPurchseSucceeded;
		private System.Action<List<BazaarItemInfo>> onQueryInventorySucceeded;
		private System.Action<string> onQueryInventoryFailed;
		private System.Action<List<BazaarPurchaseReceipt>> onGetPendingPurchases;

		public Action<string, string> OnConsumeFailed
		{
			get
			{
				return onConsumeFailed;
			}

			set
			{
				onConsumeFailed = value;
			}
		}

		public Action<BazaarPurchaseReceipt> OnConsumeSucceeded
		{
			get
			{
				return onConsumeSucceeded;
			}

			set
			{
				onConsumeSucceeded = value;
			}
		}

		public Action<string, string> OnPurchaseFailed
		{
			get
			{
				return onPurchaseFailed;
			}

			set
			{
				onPurchaseFailed = value;
			}
		}

		public Action<BazaarPurchaseReceipt> OnPurchseSucceeded
		{
			get
			{
				return onPurchseSucceeded;
			}

			set
			{
				onPurchseSucceeded = value;
			}
		}

		public Action<List<BazaarItemInfo>> OnQueryInventorySucceeded
		{
			get
			{
				return onQueryInventorySucceeded;
			}

			set
			{
				onQueryInventorySucceeded = value;
			}
		}

		public Action<string> OnQueryInventoryFailed
		{
			get
			{
				return onQueryInventoryFailed;
			}

			set
			{
				onQueryInventoryFailed = value;
			}
		}

		public Action<List<BazaarPurchaseReceipt>> OnGetPendingPurchases
		{
			get
			{
				return onGetPendingPurchases;
			}

			set
			{
				onGetPendingPurchases = value;
			}
		}

		/// <summary>
		/// SKU of the current purchase or consume request. DoConsume sends it to the plugin, the
		/// failure callbacks report it, a purchase success sets it and a consume success clears it.
		/// </summary>
		private string lastSku;
		private static BazaarBridge _instance;
		/// <summary>
		/// Handle to the Java plugin class. Each native call checks it for null and falls back to a
		/// failure path or a log.
		/// </summary>
		private AndroidJavaClass androidClass;

		private string getKey()
		{
			return privateKey;
		}

		public void SetRSAKey(string key)
		{
			privateKey = key;
			Debug.Log("BazaarBridge : RSA key is initialized");
		}		

		/// <summary>
		/// Replaces the product list with bare entries that hold only the SKU and the Consumable
		/// type; titles and prices arrive when a QueryInventory answer rebuilds the list.
		/// </summary>
		public void SetSKUList(List<string> list)
		{
			productList.Clear();
			for (int i = 0; i < list.Count; i++)
			{
				BazaarItemInfo item = new BazaarItemInfo(list[i]);
				if(item != null)
				{
					productList.Add(item);
				}
			}
		}

		/// <summary>
		/// On first access this creates a GameObject named BazaarBridge carrying this component and
		/// binds the Java class. A component added any other way never runs
		/// InitializeMarketComponents, so its androidClass stays null.
		/// </summary>
		public static BazaarBridge Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new GameObject("BazaarBridge").AddComponent<BazaarBridge>();
					_instance.InitializeMarketComponents();
				}
				return _instance;
			}
		}

		private void InitializeMarketComponents()
		{
			// Attaches the calling thread to the JVM before the Java class handle is created.
			AndroidJNI.AttachCurrentThread();
			androidClass = new AndroidJavaClass("com.bazaarpurchase.plugin.PurchasePlugin");

			if (androidClass == null)
			{
				Debug.Log("BazaarBridge Error : Could not bind Java To Unity ");
			}
			else
			{
				Debug.Log("BazaarBridge : JNI class is Initialized");
			}
			Debug.Log("BazaarBridge : JNI class is Initialized");
		}

		//Make sure gameObject doesn't get destroyed when you load new scenes
		void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// Puts a comma after each SKU, so the SKUs a and b give "a,b,"; an empty list gives an
		/// empty string.
		/// </summary>
		private string GetSKUListString()
		{
			string skuListString = "";
			for (int i = 0; i < productList.Count; i++)
			{
				skuListString = skuListString + productList[i].sku + ",";
			}
			return skuListString;
		}

		//Callbacks And Messages
		private void PurchaseSucceed(string result)
		{
			Debug.Log("BazaarBridge : Purchase succeeded with result :" + result);
			BazaarPurchaseReceipt receipt = new BazaarPurchaseReceipt(result);
			if (!receipt.IsNull() && IsSKUValid(receipt.productId))
			{
				if (OnPurchseSucceeded != null)
				{
					onPurchseSucceeded(receipt);
				}

				// The receipt stays pending until a consume answer for the same productId removes
				// it. lastSku is set so that Consume() without arguments targets this product.
				AddPendingPurchaseBySku(receipt);

				lastSku = receipt.productId;
			}
		}


		/// <summary>
		/// Also used for local rejections in Purchase and DoPurchase. It reports whatever lastSku
		/// holds at that moment: DoPurchase sets it, but the checks in Purchase do not.
		/// </summary>
		private void PurchaseFailed(string result)
		{
			Debug.Log("BazaarBridge : Purchase Failed! Result : " + result);
			if (OnPurchaseFailed != null)
			{
				onPurchaseFailed(lastSku, result);
			}
		}

		/// <summary>
		/// Uses the same receipt checks as PurchaseSucceed. On success it drops the pending receipt
		/// for that productId and clears lastSku, so a later Consume() without arguments fails
		/// until an SKU is set again.
		/// </summary>
		private void ConsumeSucceed(string result)
		{
			Debug.Log("BazaarBridge : Consume succeeded with result " + result);
			BazaarPurchaseReceipt receipt = new BazaarPurchaseReceipt(result);
			
			if (!receipt.IsNull() && IsSKUValid(receipt.productId))
			{
				if (onConsumeSucceeded != null)
				{
					onConsumeSucceeded(receipt);
				}
				
				RemovePendingPurchaseFromLIstBySku(receipt.productId);
				
				lastSku = null;
			}
		}

		private void ConsumeFailed(string result)
		{
			Debug.Log("BazaarBridge : Consume Failed");
			if (OnConsumeFailed != null)
			{
				onConsumeFailed(lastSku, result);
			}
		}

		private void QueryInventoryFailed(string error)
		{
			Debug.Log("BazaarBridge : Query Inventory Failed");
			if (onQueryInventoryFailed != null)
			{
				onQueryInventoryFailed(error);
			}
		}

		/// <summary>
		/// Handles the inventory JSON, which may hold a skuList array of item details and a
		/// pendingList array of receipts.
		/// </summary>
		private void QueryInventorySucceed(string info)
		{
			// An empty answer counts as a failure and returns before the flags are reset, so they
			// stay set for the next answer.
			if (string.IsNullOrEmpty(info))
			{
				Debug.Log("BazaarBridge : Query Inventory Failed.");
				if (onQueryInventoryFailed != null)
				{
					onQueryInventoryFailed("BazaarBridge Error : Returned Info Is null");
				}
				return;
			}

			Debug.Log("BazaarBridge : Query Inventory Succeeded. Returned info is " + info);
			List<BazaarItemInfo> skuList = new List<BazaarItemInfo>();
			List<BazaarPurchaseReceipt> pendingList = new List<BazaarPurchaseReceipt>();
			JsonNode data = JsonNode.ParseJsonString(info);
			if (data != null )
			{
				// productList is rebuilt only when skuList is present, and only entries with a
				// non-empty productId are kept. productList stores copies, separate from the
				// objects passed to the callback.
				if (data.ContainsKey("skuList"))
				{
                    if (productList == null)
                    {
                        productList = new List<BazaarItemInfo>();
                    }
                    else
                    {
                        productList.Clear();
                    }
                    // This replaces what SetSKUList stored, so SKUs the store does not return stop
                    // being valid for Purchase and Consume.
                    JsonArray skuListArray = (JsonArray)data["skuList"];
					for (int i = 0; i < skuListArray.Count; i++)
					{
						BazaarItemInfo item = new BazaarItemInfo(skuListArray[i]);
						if (!String.IsNullOrEmpty(item.sku))
						{
							skuList.Add(item);
							productList.Add(new BazaarItemInfo(item));
						}
					}
				}
				else
				{
					// Without skuList the failure callback gets the raw answer, but processing
					// continues and the success callback can still fire with an empty list.
					if (onQueryInventoryFailed != null)
					{
						onQueryInventoryFailed(info);
					}
				}

				// pendingPurchaseList is replaced only when this key exists, otherwise it keeps
				// its entries. Receipts without an orderId are skipped.
				if(data.ContainsKey("pendingList"))
				{
					if(pendingPurchaseList == null)
					{
						pendingPurchaseList = new List<BazaarPurchaseReceipt>();
					}
					else
					{
                        pendingPurchaseList.Clear();
					}

					JsonArray pendingListArray = (JsonArray)data["pendingList"];
					for(int i = 0; i < pendingListArray.Count; i++)
					{
						BazaarPurchaseReceipt item = new BazaarPurchaseReceipt(pendingListArray[i]);
						if(!string.IsNullOrEmpty(item.orderId))
						{
							pendingList.Add(item);
							pendingPurchaseList.Add(new BazaarPurchaseReceipt(item));
						}
					}
				}
			}

            Debug.Log("onQueryInventorySucceeded :  "+ onQueryInventorySucceeded);
            Debug.Log("onGetPendingPurchases :  " + onGetPendingPurchases);

			// Only the callback chosen by QueryInventory's flags fires. Both flags are then reset,
			// so a further answer without a new QueryInventory fires neither.
			if (onQueryInventorySucceeded != null && isGetQueryInventory)
			{
				onQueryInventorySucceeded(skuList);
			}
			if(onGetPendingPurchases != null && isGetPendingPurchase)
			{
				onGetPendingPurchases(pendingList);
			}

			isGetPendingPurchase = false;
			isGetQueryInventory = false;
		}


		private void DoQueryInventory()
		{
			if (androidClass != null)
			{
				// Arguments in order: receiver object name, success method name, failure method
				// name, SKU string and key.
				androidClass.CallStatic("QueryInventoryInfo", new object[] { this.gameObject.name, "QueryInventorySucceed", "QueryInventoryFailed", GetSKUListString(), getKey() });
			}
			else
			{
				Debug.Log("BazaarBridge Error : the Java class, binded to the unity, is null ");
				QueryInventoryFailed("BazaarBridge Error : androidClass is not Available");
			}
		}

		/// <summary>
		/// Sends lastSku, so it must be set first, as Consume does.
		/// </summary>
		private void DoConsume()
		{
			if (androidClass != null)
			{
                androidClass.CallStatic("OpenActivityForConsume", new object[] { this.gameObject.name, "ConsumeSucceed", "ConsumeFailed", lastSku, getKey() });
			}
			else
			{
				Debug.Log("BazaarBridge Error : the Java class, binded to the unity, is null ");
				ConsumeFailed("BazaarBridge Error : the Java class, binded to the unity, is null");
			}
		}

		/// <summary>
		/// lastSku is set before the native call so that PurchaseFailed and a later Consume() refer
		/// to this SKU.
		/// </summary>
		private void DoPurchase(string sku, string payload)
		{
			lastSku = sku;
			Debug.Log("Market: SKU for purchase is " + sku);
			if (androidClass != null)
			{
				androidClass.CallStatic("OpenActivityForPurchase", new object[] { this.gameObject.name, "PurchaseSucceed", "PurchaseFailed", lastSku, getKey(), payload });
			}
			else
			{
				Debug.Log("BazaarBridge Error : the Java class, binded to the unity, is null ");
				PurchaseFailed("BazaarBridge Error : the Java class, binded to the unity, is null");
			}
			
		}

		public bool IsSKUListEmpty()
		{
			if (productList == null)
			{
				productList = new List<BazaarItemInfo>();
			}
			return productList.Count == 0;
		}

		/// <summary>
		/// An SKU is valid when productList holds an item with the same sku by exact,
		/// case-sensitive comparison.
		/// </summary>
		public bool IsSKUValid(string sku)
		{
			return GetBazaarItemInfo(sku) != null;
		}

		public BazaarItemInfo GetBazaarItemInfo(string sku)
		{
			if (productList != null)
			{
				return productList.Find(x => x.sku == sku);
			}
			return null;
		}

		/// <summary>
		/// Checks the store package first, then the SKU. Each rejection goes through
		/// PurchaseFailed, so OnPurchaseFailed sees it just like a store error.
		/// </summary>
		public void Purchase(string sku, string payload)
		{
			Debug.Log("Purchase is Called");
			if (IsStorePackageInstalled())
			{
				if (IsSKUValid(sku))
				{
					DoPurchase(sku, payload);
				}
				else
				{
					PurchaseFailed("BazaarBridge Error: the sku you want to purchase is null");
				}
			}
			else
			{
				PurchaseFailed("BazaarBridge Error : Bazaar Store Does Not Exists");
			}
		}

		/// <summary>
		/// Consumes the product named by lastSku. An empty or unknown SKU is rejected through
		/// ConsumeFailed, while a Subscription item is only logged and no callback fires.
		/// </summary>
		public void Consume()
		{
			Debug.Log("Consume is Called");
			if (IsStorePackageInstalled())
			{
				if (string.IsNullOrEmpty(lastSku))
				{
					ConsumeFailed("BazaarBridge Error : the sku you want to consume is null ");
				}
				else
				{
					if (!IsSKUValid(lastSku))
					{
						ConsumeFailed("BazaarBridge Error : the sku : " + lastSku + " is not valid ");
					}
					else
					{
						BazaarItemInfo itemInfo = GetBazaarItemInfo(lastSku);
						if (itemInfo != null)
						{
							if (itemInfo.type == BazaarItemType.Consumable)
							{
								DoConsume();
							}
							else
							{
								Debug.Log("BazaarBridge Error : You Can not consume Subscription type Item");	
							}
						}
					}
				}
			}
			else
			{
				ConsumeFailed("BazaarBridge Error : Bazaar Store Does Not Exists");
			}
		}

		/// <summary>
		/// lastSku is set before any check, so the given SKU stays there even when the consume is
		/// rejected.
		/// </summary>
		public void Consume(string sku)
		{
			lastSku = sku;
			this.Consume();
		}

		/// <summary>
		/// Both modes issue the same native query. true routes the answer to
		/// OnQueryInventorySucceeded and false to OnGetPendingPurchases. It returns true only when
		/// the query was sent. The flags are set before the checks and are not cleared on a false
		/// return.
		/// </summary>
		public bool QueryInventory(bool isQueryInventory)
		{

			if(isQueryInventory)
			{
				isGetPendingPurchase = false;
				isGetQueryInventory = true;
			}
			else
			{
				isGetPendingPurchase = true;
				isGetQueryInventory = false;
			}
			Debug.Log("BazaarBridge : QueryInventory is Called");
			if (IsStorePackageInstalled())
			{
				if (IsSKUListEmpty())
				{
					Debug.Log("BazaarBridge : SKU List is Empty . Please add desired SKU List by calling --> SetMarketSKUList(List<String> urSkuList).");
					if (onQueryInventoryFailed != null)
					{
						onQueryInventoryFailed("");
					}
					return false;
				}
				DoQueryInventory();
				return true;
			}		
			
		
			if (onQueryInventoryFailed != null)
			{
				onQueryInventoryFailed("BazaarBridge Error : Bazaar Store Does Not Exists");
			}
			return false;
		}

		/// <summary>
		/// The plugin replies with a string and only "1" counts as installed; a null androidClass
		/// also counts as not installed.
		/// </summary>
		public bool IsStorePackageInstalled()
		{

            bool result = false;
			Debug.Log("IsStorePackageInstalled is Called");
			if (androidClass != null)
			{
                result = androidClass.CallStatic<string>("IsStorePackageInstalled") == "1";
			}
			else
			{
				Debug.Log("BazaarBridge Error : the Java class, binded to the unity, is null ");
			}
			if (result)
			{
				Debug.Log(" Bazaar Store Exists");
			}	
			else 
			{
				Debug.Log(" Bazaar Store DOES NOT Exists");
			}
			
			return result;
		}

        /// <summary>
        /// Returns an empty string when the plugin is not bound or returns nothing.
        /// </summary>
        public string GetPackageName()
		{
			string packageName = "";
			Debug.Log("GetPackageName is Called");
			if (androidClass != null)
			{
                packageName = androidClass.CallStatic<string>("GetPackageNameFromJava");
			}
			else
			{
				Debug.Log("BazaarBridge Error : the Java class, binded to the unity, is null ");
			}

			if (!string.IsNullOrEmpty(packageName))
			{
                Debug.Log("BazaarBridge Package name is : " + packageName);
			}
			else
			{
                Debug.Log("BazaarBridge Error: Failed to get package name");
            }
            return packageName;
        }

        /// <summary>
        /// Does nothing for an empty package name or a missing store. Like the two page openers
        /// below, it reports no result back.
        /// </summary>
        public void Rate(string packageName)
		{
			Debug.Log("Rate is Called");
			if (string.IsNullOrEmpty(packageName))
			{
				return;
			}
			if (IsStorePackageInstalled())
			{
				if (androidClass != null)
				{
					androidClass.CallStatic("Rate", new object[] { packageName });
				}
				else
				{
					Debug.Log("BazaarBridge Error : the Java class, binded to the unity, is null ");
				}
			}
		}

		public void OpenDeveloperPage(string developerId)
		{
			Debug.Log("OpenDeveloperPage is Called");
			if (string.IsNullOrEmpty(developerId))
			{
				return;
			}
			if (IsStorePackageInstalled())
			{
				if (androidClass != null)
				{
					androidClass.CallStatic("OpenDeveloperPage", new object[] { developerId });
				}
				else
				{
					Debug.Log("BazaarBridge Error : the Java class, binded to the unity, is null ");
				}
			}
		}
		public void OpenApplicationPage(string packageName)
		{
			Debug.Log("OpenApplicationPage is Called");
			if (string.IsNullOrEmpty(packageName))
			{
				return;
			}
			if (IsStorePackageInstalled())
			{
				if (androidClass != null)
				{
					androidClass.CallStatic("OpenApplicationPage", new object[] { packageName });
				}
				else
				{
					Debug.Log("BazaarBridge Error : the Java class, binded to the unity, is null ");
				}
			}
		}
		

		/// <summary>
		/// Recreates the list if it is null, so the pending-list methods below can use it directly.
		/// </summary>
		public bool IsPendingPurchaseEmpty()
		{
			if(pendingPurchaseList == null)
			{
				pendingPurchaseList = new List<BazaarPurchaseReceipt>();
			}
			return pendingPurchaseList.Count==0;
		}

		/// <summary>
		/// Returns the first pending receipt whose productId matches exactly, or null.
		/// </summary>
		public BazaarPurchaseReceipt GetPendingPurchaseReceiptBySku(string sku)
		{
			if(!IsPendingPurchaseEmpty())
			{
				return pendingPurchaseList.Find(x => x.productId == sku);
			}
			return null;
		}

		/// <summary>
		/// Removes only the first match and returns whether a receipt was removed.
		/// </summary>
		public bool RemovePendingPurchaseFromLIstBySku(string sku)
		{
			if(!IsPendingPurchaseEmpty())
			{
				BazaarPurchaseReceipt receipt = GetPendingPurchaseReceiptBySku(sku);
				if (receipt != null)
				{
					pendingPurchaseList.Remove(receipt);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Skips a receipt whose productId already has a pending entry, so a repeated purchase
		/// answer adds no second receipt.
		/// </summary>
		public void AddPendingPurchaseBySku(BazaarPurchaseReceipt receipt)
		{
			if(GetPendingPurchaseReceiptBySku(receipt.productId) == null)
			{
				pendingPurchaseList.Add(receipt);
			}
		}
	}
}
