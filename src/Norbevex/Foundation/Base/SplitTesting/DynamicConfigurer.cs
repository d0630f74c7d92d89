using System;
using System.Collections.Generic;
using Norbevex.Foundation.Base.Configuration;

namespace Norbevex.Foundation.Base.SplitTesting
{
    /// <summary>
    /// A configurer assembled at run time from the actions a remote balance parse queued. Each
    /// Configure runs all of them, in the order they were added.
    /// </summary>
    public class DynamicConfigurer<T> : Configurer<T>
    {
        private readonly List<Action<T>> configActions = new List<Action<T>>();

        public void AddConfigAction(Action<T> configAction)
        {
            configActions.Add(configAction);
        }

        public void Configure(T entity)
        {
            foreach (var configAction in configActions)
            {
                configAction(entity);
            }
        }
    }
}
