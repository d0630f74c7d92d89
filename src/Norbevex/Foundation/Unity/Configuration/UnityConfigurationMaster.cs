/*
 * Asset that groups other scriptable configurations and registers each of them, in array order,
 * when it is registered itself.
 */
using Norbevex.Foundation.Base.Configuration;
using UnityEngine;

namespace Norbevex.Foundation.Unity.Configuration
{
    public class UnityConfigurationMaster : ScriptableConfiguration
    {
        public string temp;
        public ScriptableConfiguration[] scriptableConfigurers;

        public override void RegisterSelf(ConfigurationManager manager)
        {
            foreach(var configurer in scriptableConfigurers)
            {
                configurer.RegisterSelf(manager);
            }
        }
    }
}
