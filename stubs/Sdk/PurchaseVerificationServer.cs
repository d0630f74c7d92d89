// Stand-in for the purchase-verification web server the game asks after a Bazaar purchase, reached
// in-process through the WWW stand-in: it confirms a purchase token only when the billing plug-in
// stand-in issued it for that sku.
using UnityEngine;

public static class PurchaseVerificationServer
{
    private const string Address = "https://verify.store-check.example/";

    public static void Register()
    {
        Headless.RegisterServer(Address, Verify);
    }

    /// <summary>
    /// GET .../verify/&lt;package&gt;/sku/&lt;sku&gt;/token/&lt;token&gt;: {"msg":"ok","data":{"token":...}} for a
    /// token issued for the sku, else 404 with {"msg":"not_found"}.
    /// </summary>
    private static WebResponse Verify(WebRequestInfo request)
    {
        string[] parts = request.url.Split('?')[0].Split('/');
        int sku = System.Array.IndexOf(parts, "sku") + 1;
        int token = System.Array.IndexOf(parts, "token") + 1;
        if (request.method == "GET" && sku > 0 && token > 0 && token < parts.Length
            && BazaarPurchasePlugin.IsIssued(parts[sku], parts[token]))
        {
            return new WebResponse { text = "{\"msg\":\"ok\",\"data\":{\"token\":\"" + parts[token] + "\"}}" };
        }
        return new WebResponse { status = 404, text = "{\"msg\":\"not_found\"}", error = "404 Not Found" };
    }
}
