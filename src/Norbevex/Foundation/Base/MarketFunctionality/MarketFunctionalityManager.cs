namespace Norbevex.Foundation.Base.MarketFunctionality
{
    /// <summary>
    /// What the store app offers beside purchases.
    /// </summary>
    public interface MarketFunctionalityManager : Service
    {
        void RequestRatingFor(string packageName);
    }
}
