using System.Collections.Generic;

namespace Norbevex.Foundation.Base.Configuration
{
    /// <summary>
    /// Runs its configurers in the order they were added, so a later one overrides what an earlier
    /// one set.
    /// </summary>
    public class CompositeConfigurer<T> : Configurer<T>
    {
        private readonly List<Configurer<T>> configurers = new List<Configurer<T>>();

        public void AddConfigurer(Configurer<T> configurer)
        {
            configurers.Add(configurer);
        }

        public void Configure(T entity)
        {
            foreach (var configurer in configurers)
            {
                configurer.Configure(entity);
            }
        }
    }
}
