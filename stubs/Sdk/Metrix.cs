// Stand-in for the Metrix SDK (MetrixSDK): start-up and the SDK's callbacks are printed as one line
// each through Headless.Log ("[metrix] ...").
using UnityEngine;

namespace MetrixSDK
{
    public static class Metrix
    {
        public static void OnCreate(MetrixConfig metrixConfig)
        {
            Headless.Log("[metrix] create app=" + metrixConfig.appId + " store=" + metrixConfig.storeName
                + " logging=" + metrixConfig.logging + " level=" + metrixConfig.logLevel);
        }

        public static void OnDeferredDeeplink(string uri)
        {
            Headless.Log("[metrix] deferred deeplink " + uri);
        }

        public static void OnSessionIdListener(string sessionId)
        {
            Headless.Log("[metrix] session id " + sessionId);
        }

        public static void OnReceiveUserIdListener(string userId)
        {
            Headless.Log("[metrix] user id " + userId);
        }
    }

    public class MetrixConfig
    {
        internal readonly string appId;
        internal bool logging;
        internal MetrixLogLevel logLevel;
        internal string storeName;

        public MetrixConfig(string appId)
        {
            this.appId = appId;
        }

        public void EnableLogging(bool enable)
        {
            logging = enable;
        }

        public void SetLogLevel(MetrixLogLevel logLevel)
        {
            this.logLevel = logLevel;
        }

        public void SetStore(string storeName)
        {
            this.storeName = storeName;
        }
    }

    public enum MetrixLogLevel
    {
        VERBOSE
    }
}
