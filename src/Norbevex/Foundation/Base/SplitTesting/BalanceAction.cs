using Norbevex.Bazaar.NiceJson;

namespace Norbevex.Foundation.Base.SplitTesting
{
    /// <summary>
    /// Lets balance actions of different target types share one parse context.
    /// </summary>
    public interface BalanceAction
    {
        void Execute(JsonNode data);
    }
}
