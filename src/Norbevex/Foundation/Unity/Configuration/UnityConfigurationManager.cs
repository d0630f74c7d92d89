using System;
using System.Collections.Generic;
using System.Linq;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Configuration;
using UnityEngine;

namespace Norbevex.Foundation.Unity.Configuration
{
    /// <summary>
    /// Holds one configurer per configured type. Init registers the configurers of the
    /// configuration masters; later registrations for a type (live ops, a cohort) replace earlier
    /// ones.
    /// </summary>
    public class UnityConfigurationManager : MonoBehaviour, ConfigurationManager, Service
    {
        public UnityConfigurationMaster[] configurationMasters;

        private readonly Dictionary<Type, Configurer> configurers = new Dictionary<Type, Configurer>();

        public void Init()
        {
            foreach (var configurationMaster in configurationMasters)
            {
                configurationMaster.RegisterSelf(this);
            }
        }

        public void Configure<T>(T entity)
        {
            FindConfigurer<T>()?.Configure(entity);
        }

        public void Register<T>(Configurer<T> configurer)
        {
            configurers[typeof(T)] = configurer;
        }

        /// <summary>
        /// Configurer&lt;T&gt; is contravariant, so a configurer registered for a base type or an
        /// interface of T is found as a Configurer&lt;T&gt;.
        /// </summary>
        public Configurer<T> FindConfigurer<T>()
        {
            if (configurers.TryGetValue(typeof(T), out var configurer))
            {
                return (Configurer<T>)configurer;
            }
            return configurers.Values.OfType<Configurer<T>>().FirstOrDefault();
        }

        public void RemoveConfigurer<T>()
        {
            configurers.Remove(typeof(T));
        }
    }
}
