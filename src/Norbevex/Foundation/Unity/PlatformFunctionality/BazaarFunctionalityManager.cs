using Norbevex.Bazaar;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.MarketFunctionality;

namespace Norbevex.Foundation.Unity.PlatformFunctionality
{
    /// <summary>
    /// Bazaar's side of the store functions, through the billing plugin's bridge.
    /// </summary>
    public class BazaarFunctionalityManager : MarketFunctionalityManager, Service
    {
        public void RequestRatingFor(string packageName)
        {
            BazaarBridge.Instance.Rate(packageName);
        }
    }
}
