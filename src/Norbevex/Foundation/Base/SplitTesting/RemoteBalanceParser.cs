/*
 * Parses remote balance JSON data together with the parsing manager it is given.
 */
using Norbevex.Bazaar.NiceJson;

namespace Norbevex.Foundation.Base.SplitTesting
{
    public interface RemoteBalanceParser
    {
        void Parse(JsonNode data, RemoteBalanceParsingManager manager);
    }
}
