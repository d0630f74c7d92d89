/*
 * Applies one config payload: it records the config version on the RemoteBalanceManager, then
 * gives the "configs" object to each registered parser in registration order, each isolated in its
 * own try. Parsers call back into AddConfigurer, which layers their dynamic configurer over the
 * existing one for that type.
 */
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Unity.Configuration;
using Norbevex.Bazaar.NiceJson;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Norbevex.Foundation.Base.SplitTesting
{
    public class RemoteBalanceParsingManager
    {
        private List<RemoteBalanceParser> configParsers = new List<RemoteBalanceParser>();
        private ConfigurationManager configManager;

        public RemoteBalanceParsingManager()
        {
            // The constructor passes itself to ConfigurationManager.Configure; configParsers is
            // filled only through Register.
            ServiceLocator.Find<ConfigurationManager>().Configure(this);
        }

        public void Register(RemoteBalanceParser parser)
        {
            configParsers.Add(parser);
        }
        
        public void Parse(JsonObject data, ConfigurationManager configManager, RemoteBalanceManager balanceInitializer)
        {
            // AddConfigurer uses this field, so it works only once Parse has stored the manager.
            this.configManager = configManager;
            TryParseConfigVersion(data, balanceInitializer);
            TryParseConfigs(data);
        }

        private void TryParseConfigVersion(JsonObject data, RemoteBalanceManager balanceInitializer)
        {
            // -1 marks a payload without configVersion.
            int configVersion = -1;
            if (data.ContainsKey("configVersion"))
            {
                configVersion = int.Parse(data["configVersion"]);
            }
            balanceInitializer.SetBalanceConfigVersion(configVersion);
        }

        private void TryParseConfigs(JsonObject data)
        {
            try
            {
                // Any exception from here on is logged below, and once one is thrown no remaining
                // parser runs.
                JsonObject configsObject = MonoEx.As<JsonObject>(data["configs"]);
                foreach (var parser in configParsers)
                {
                    TryParse(parser, configsObject);
                }
            }
            catch(Exception e)
            {
                Debug.LogError(e);
            }
        }

        private void TryParse(RemoteBalanceParser parser, JsonNode data)
        {
            try
            {
                parser.Parse(data, this);
            }
            catch(Exception e)
            {
                Debug.LogErrorFormat("Error parsing config for {0} : {1}", parser.GetType(), e);
            }
        }
        
        /// <summary>
        /// The first dynamic configurer for T wraps the current one in a composite: base B and D1
        /// become [B, D1], registered in B's place; a later D2 is appended to give [B, D1, D2].
        /// </summary>
        public void AddConfigurer<T>(Configurer<T> configurer)
        {
            var baseConfigurer = configManager.FindConfigurer<T>();
            if (baseConfigurer is CompositeConfigurer<T>)
            {
                MonoEx.As<CompositeConfigurer<T>>(baseConfigurer).AddConfigurer(configurer);
            }
            else
            {
                var compositeConfigurer = new CompositeConfigurer<T>();
                compositeConfigurer.AddConfigurer(baseConfigurer);
                compositeConfigurer.AddConfigurer(configurer);
                configManager.RemoveConfigurer<T>();
                configManager.Register(compositeConfigurer);
            }
        }
    }
}
