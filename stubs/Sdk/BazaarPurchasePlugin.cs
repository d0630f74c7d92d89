// Stand-in for the Java side of the Bazaar in-app billing plug-in (class
// com.bazaarpurchase.plugin.PurchasePlugin). It answers as the plug-in does, through UnitySendMessage: a
// frame later, the named method of the named GameObject gets a JSON text. Purchases are NOT paid: the
// purchase screen answers "cancelled", unless a test turns PayForPurchases on; a paid purchase gets a
// purchase token that is recorded for the verification server stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class BazaarPurchasePlugin : JavaClassStandIn
{
    private const string ClassName = "com.bazaarpurchase.plugin.PurchasePlugin";

    /// <summary>
    /// TEST-ONLY: when true, the purchase screen pays. Only a test sets it (after the host's boot, since
    /// Register turns it off); the host and the game never do.
    /// </summary>
    public static bool PayForPurchases;

    /// <summary>The receipt of each paid purchase by its purchase token.</summary>
    private static readonly Dictionary<string, JObject> receipts = new Dictionary<string, JObject>();

    /// <summary>The paid purchases not yet consumed.</summary>
    private static readonly List<JObject> owned = new List<JObject>();

    /// <summary>Makes the plug-in answer for its Java class, with no purchase made and purchases unpaid.</summary>
    public static void Register()
    {
        PayForPurchases = false;
        receipts.Clear();
        owned.Clear();
        Headless.RegisterJavaClass(ClassName, new BazaarPurchasePlugin());
    }

    /// <summary>True when `purchaseToken` was issued by a paid purchase of `sku`.</summary>
    internal static bool IsIssued(string sku, string purchaseToken)
    {
        return receipts.TryGetValue(purchaseToken, out JObject receipt) && (string)receipt["productId"] == sku;
    }

    public override object CallStatic(string method, Type returnType, object[] args)
    {
        switch (method)
        {
            case "IsStorePackageInstalled":
                return "1";
            case "GetPackageNameFromJava":
                return Application.identifier;
            case "QueryInventoryInfo":
                // (object, success method, failure method, comma-ended sku list, key)
                var inventory = new JObject
                {
                    ["skuList"] = new JArray(((string)args[3]).Split(',', StringSplitOptions.RemoveEmptyEntries)
                        .Select(sku => new JObject { ["productId"] = sku, ["type"] = "inapp", ["title"] = sku })),
                    ["pendingList"] = new JArray(owned)
                };
                SendMessage(args[0], args[1], inventory.ToString(Formatting.None));
                return null;
            case "OpenActivityForPurchase":
                // (object, success method, failure method, sku, key, payload)
                if (!PayForPurchases)
                {
                    Headless.Log("[billing] purchase " + args[3] + ": cancelled by the user");
                    SendMessage(args[0], args[2], "user cancelled the purchase");
                    return null;
                }
                string purchaseToken = "purchase-token-" + (receipts.Count + 1);
                var receipt = new JObject
                {
                    ["orderId"] = "order-" + (receipts.Count + 1),
                    ["packageName"] = Application.identifier,
                    ["productId"] = (string)args[3],
                    ["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                    ["purchaseState"] = 0,
                    ["developerPayload"] = (string)args[5],
                    ["purchaseToken"] = purchaseToken
                };
                receipts.Add(purchaseToken, receipt);
                owned.Add(receipt);
                Headless.Log("[billing] purchase " + args[3] + ": paid, token " + purchaseToken);
                SendMessage(args[0], args[1], receipt.ToString(Formatting.None));
                return null;
            case "OpenActivityForConsume":
                // (object, success method, failure method, sku, key)
                JObject consumed = owned.Find(item => (string)item["productId"] == (string)args[3]);
                if (consumed == null)
                {
                    SendMessage(args[0], args[2], "item not owned: " + args[3]);
                    return null;
                }
                owned.Remove(consumed);
                Headless.Log("[billing] consume " + args[3]);
                SendMessage(args[0], args[1], consumed.ToString(Formatting.None));
                return null;
            case "Rate":
                Headless.Log("[billing] rate " + args[0]);
                return null;
            case "OpenDeveloperPage":
                Headless.Log("[billing] developer page " + args[0]);
                return null;
            case "OpenApplicationPage":
                Headless.Log("[billing] application page " + args[0]);
                return null;
            default:
                throw new MissingMethodException(ClassName, method);
        }
    }

    /// <summary>UnitySendMessage: a frame later, the GameObject of that name gets the message.</summary>
    private static void SendMessage(object objectName, object methodName, string message)
    {
        PlatformCallbacks.NextFrame(() => GameObject.Find((string)objectName).SendMessage((string)methodName, message));
    }
}
