/*
 * Holds a purchase receipt, filled from a JSON string the plugin sends, from an already parsed
 * JsonNode, or copied from another receipt. Both JSON constructors copy only the keys present, so
 * missing fields keep their defaults. IsNull treats a receipt without a purchaseToken as empty,
 * and BazaarBridge uses that to drop unusable answers.
 */
using UnityEngine;
using Norbevex.Bazaar.NiceJson;


namespace Norbevex.Bazaar
{
	public class BazaarPurchaseReceipt
	{
		public string orderId;
		public string packageName;
		public string productId;
		public string developerPayload;
		public string purchaseToken;
		public string signature;
		public long purchaseTime;
		public int purchaseState;

		/// <summary>
		/// Empties the text fields and zeroes time and state; signature is left as it was.
		/// </summary>
		public void SetNull()
		{
			orderId = packageName = productId = developerPayload = purchaseToken = "";
			purchaseTime = purchaseState = 0;
		}

		public bool IsNull()
		{
			return string.IsNullOrEmpty(purchaseToken);
		}
		
		/// <summary>
		/// An empty string gives an emptied receipt. Text that does not parse returns before
		/// SetNull, so the strings stay null, and IsNull still reports the receipt as empty.
		/// </summary>
		public BazaarPurchaseReceipt(string info)
		{
			Debug.Log("BazaarBridge : Received Receipt is : " + info );
			if (string.IsNullOrEmpty(info))
			{
				SetNull();
				return;
			}
			JsonNode data = JsonNode.ParseJsonString(info);
			if (data == null)
			{
				return;
			}
			

			if (data.ContainsKey("orderId"))
			{
				orderId = (string)data["orderId"];
			}
			if (data.ContainsKey("purchaseToken"))
			{
				purchaseToken = (string)data["purchaseToken"];
			}
			if (data.ContainsKey("developerPayload"))
			{
				developerPayload = (string)data["developerPayload"];
			}
			if (data.ContainsKey("packageName"))
			{
				packageName = (string)data["packageName"];
			}
			if (data.ContainsKey("purchaseState"))
			{
				purchaseState = (int)data["purchaseState"];
			}
			if (data.ContainsKey("purchaseTime"))
			{
				purchaseTime = (long)data["purchaseTime"];
			}
			if (data.ContainsKey("productId"))
			{
				productId = (string)data["productId"];
			}
			if (data.ContainsKey("signature"))
			{
				signature = (string)data["signature"];
			}
		}

		/// <summary>
		/// Same mapping as the string constructor; BazaarBridge uses it for entries of an inventory
		/// pendingList array.
		/// </summary>
		public BazaarPurchaseReceipt(JsonNode data)
		{
			Debug.Log("BazaarBridge : Received Receipt is : " + data);
			if (data == null)
			{
				SetNull();
				return;
			}

			if (data.ContainsKey("orderId"))
			{
				orderId = (string)data["orderId"];
			}
			if (data.ContainsKey("purchaseToken"))
			{
				purchaseToken = (string)data["purchaseToken"];
			}
			if (data.ContainsKey("developerPayload"))
			{
				developerPayload = (string)data["developerPayload"];
			}
			if (data.ContainsKey("packageName"))
			{
				packageName = (string)data["packageName"];
			}
			if (data.ContainsKey("purchaseState"))
			{
				purchaseState = (int)data["purchaseState"];
			}
			if (data.ContainsKey("purchaseTime"))
			{
				purchaseTime = (long)data["purchaseTime"];
			}
			if (data.ContainsKey("productId"))
			{
				productId = (string)data["productId"];
			}
			if (data.ContainsKey("signature"))
			{
				signature = (string)data["signature"];
			}
		}
		/// <summary>
		/// Copies field by field; a null source gives an emptied receipt.
		/// </summary>
		public BazaarPurchaseReceipt(BazaarPurchaseReceipt otherItem)
		{
			if (otherItem == null)
			{
				SetNull();
				return;
			}

			this.orderId = otherItem.orderId;
			this.purchaseToken = otherItem.purchaseToken;
			this.developerPayload = otherItem.developerPayload;
			this.packageName = otherItem.packageName;
			this.purchaseState = otherItem.purchaseState;
			this.purchaseTime = otherItem.purchaseTime;
			this.productId = otherItem.productId;
			this.signature = otherItem.signature;
		
		}
		public override string ToString()
		{
			return "productId: " + productId + " , purchaseToken: " + purchaseToken;
		}
	}
}
