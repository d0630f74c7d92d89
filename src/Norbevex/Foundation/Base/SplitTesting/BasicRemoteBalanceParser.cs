/*
 * Base for parsers that turn one JSON section into dynamic configurers. Parse fixes the order: the
 * subclass first creates an empty configurer per type with AddConfigurerFor, then builds Context
 * trees whose ConfigFor leaves look those configurers up and queue actions, and finally every
 * configurer is handed to the parsing manager. TryParse keeps a missing or failing key from
 * stopping its siblings.
 */
using System;
using System.Collections.Generic;
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Unity.Configuration;
using Norbevex.Bazaar.NiceJson;
using UnityEngine;
namespace Norbevex.Foundation.Base.SplitTesting
{
    public abstract class BasicRemoteBalanceParser : RemoteBalanceParser
    {
        private List<ConfigurerHolder> configurerHolders = new List<ConfigurerHolder>();
        protected RemoteBalanceParsingManager parsingManager;
        protected abstract void InitialDynamicConfigurers();
        protected abstract void InternalParse(JsonNode data);

        public void Parse(JsonNode data, RemoteBalanceParsingManager manager)
        {
            parsingManager = manager;
            // Must precede InternalParse, because ConfigFor calls FindConfigurer, which returns
            // null for any type not yet added.
            InitialDynamicConfigurers();
            InternalParse(data);
            RegisterDynamicConfigurers();
        }
        
        /// <summary>
        /// Returns the configurer of the first holder whose configurer is a
        /// DynamicConfigurer&lt;T&gt;, or null when none was added.
        /// </summary>
        private DynamicConfigurer<T> FindConfigurer<T>()
        {
            foreach(var configurerHolder in configurerHolders)
            {
                if(configurerHolder.Configurer() is DynamicConfigurer<T>)
                {
                    return configurerHolder.Configurer() as DynamicConfigurer<T>;
                }
            }
            return null;
        }
        
        protected void AddConfigurerFor<T>()
        {
            // Each call adds a new holder; FindConfigurer only ever returns the first one for a
            // type.
            configurerHolders.Add(new ConfigurerHolder<T>(new DynamicConfigurer<T>()));
        }
        
        private void RegisterDynamicConfigurers()
        {
            foreach(var configurerHolder in configurerHolders)
            {
                configurerHolder.RegisterTo(parsingManager);
            }
        }
        
        /// <summary>
        /// A missing key or an exception thrown by parseAction is logged with this parser's type
        /// and swallowed, so parsing continues with the next key.
        /// </summary>
        public void TryParse(JsonNode parent, string key, Action<JsonNode> parseAction)
        {
            try
            {
                if (parent.ContainsKey(key))
                {
                    parseAction.Invoke(parent[key]);
                }
                else
                {
                    Debug.LogErrorFormat("Couldn't find key \"{0}\" in in \"{1}\"  ", key, GetType());
                }
            }
            catch(Exception e)
            {
                Debug.LogErrorFormat("There was some error in processing key \"{0}\" in \"{1}\" \n {2}", key, GetType(), e);
            }
        }

        protected BalanceParseContext Context(string key, BalanceAction config)
        {
            return new BalanceParseContext() { key = key, config = config, owner = this };
        }

        protected BalanceParseContext Context(string key, params BalanceParseContext[] children)
        {
            return new BalanceParseContext() { key = key, owner = this, children = new List<BalanceParseContext>(children) };
        }

        protected BalanceAction<T> ConfigFor<T>(Action<T, JsonNode> configAction)
        {
            return new BalanceAction<T>() { configurer = FindConfigurer<T>(), action = configAction };
        }

        /// <summary>
        /// Scales a whole-number percentage, for example 25 becomes 0.25.
        /// </summary>
        protected static float IntToPercent(int value)
        {
            return value / 100f;
        }
    }
}
