/*
 * Wraps a DynamicConfigurer<T> so a list of non-generic holders can keep configurers of different
 * T, exposing it untyped for type checks and registering it with T still known.
 */
using Norbevex.Foundation.Base.Configuration;
using UnityEngine;
namespace Norbevex.Foundation.Base.SplitTesting
{
    public class ConfigurerHolder<T> : ConfigurerHolder
    {
        private DynamicConfigurer<T> dynamicConfigurer;

        public ConfigurerHolder(DynamicConfigurer<T> dynamicConfigurer)
        {
            this.dynamicConfigurer = dynamicConfigurer;
        }
        
        public Norbevex.Foundation.Base.Configuration.Configurer Configurer()
        {
            return dynamicConfigurer;
        }
        
        public void RegisterTo(RemoteBalanceParsingManager manager)
        {
            manager.AddConfigurer<T>(dynamicConfigurer);
        }
    }
}
