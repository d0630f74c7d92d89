/*
 * Builds a tree of JSON keys whose leaves bind a value to a typed configurer; a context walks
 * data[key] downward, so a root "shop" with leaf child "prices" hands data["shop"]["prices"] to
 * the leaf's action.
 */
using Norbevex.Bazaar.NiceJson;
using System;
using System.Collections.Generic;

namespace Norbevex.Foundation.Base.SplitTesting
{
    public class BalanceParseContext
    {
        public BasicRemoteBalanceParser owner;
        public string key;
        public BalanceParseContext parent;
        public BalanceAction config;
        public List<BalanceParseContext> children;

        public void ExecuteOn(JsonNode data)
        {
            // A context with a parent defers to it, so the whole tree always runs from the root
            // against the top-level data.
            if(parent != null)
            {
                parent.ExecuteOn(data);
            }
            else
            {
                Parse(data);
            }
        }

        protected void Parse(JsonNode data)
        {
            if (config != null)
            {
                owner.TryParse(data, key, config.Execute);
            }
            else
            {
                foreach (var child in children)
                {
                    owner.TryParse(data, key, child.Parse);
                }
            }
        }
    }

    public class BalanceAction<T> : BalanceAction
    {
        public Action<T, JsonNode> action;
        public DynamicConfigurer<T> configurer;

        public void Execute(JsonNode data)
        {
            // No entity is changed here: the configurer receives a closure over data, and action
            // runs only when that closure is called with an entity.
            configurer.AddConfigAction((entity) => action(entity, data));
        }
    }
}
