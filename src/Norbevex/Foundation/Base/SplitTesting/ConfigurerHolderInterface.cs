/*
 * Holds one configurer and can register itself with a remote balance parsing manager.
 */
namespace Norbevex.Foundation.Base.SplitTesting
{
    public interface ConfigurerHolder
    {
        Norbevex.Foundation.Base.Configuration.Configurer Configurer();
        void RegisterTo(RemoteBalanceParsingManager manager);
    }
}
