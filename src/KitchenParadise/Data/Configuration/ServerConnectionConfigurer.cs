/*
 * Holds a timeout set on a ScriptableConfiguration asset. Once registered with the
 * ConfigurationManager for UnityServerConnection, it applies that timeout through SetTimeOut
 * whenever Configure runs.
 */
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Unity.Configuration;
using Norbevex.Foundation.Unity.Server;
using UnityEngine;

namespace KitchenParadise.Data.Configuration
{
    public class ServerConnectionConfigurer: ScriptableConfiguration, Configurer<UnityServerConnection>
    {
        public float timeOut;

        public void Configure(UnityServerConnection entity)
        {
            entity.SetTimeOut(timeOut);
        }

        public override void RegisterSelf(ConfigurationManager manager)
        {
            manager.Register<UnityServerConnection>(this);
        }
    }
}
