/*
 * Turns a configured list of event type names into types on an AdjustAnalyticsManager, and
 * registers itself with the configuration manager for that manager type.
 */
using System;
using System.Collections.Generic;
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Unity.Configuration;

public class AdjustAnalyticsManagerConfigurer : ScriptableConfiguration, Configurer<AdjustAnalyticsManager>
{
    /// <summary>
    /// Type names resolved through Type.GetType; a name that fails to resolve passes null.
    /// </summary>
    public List<string> eventsThatShouldNotBeCalledWhenOffline;

    public void Configure(AdjustAnalyticsManager entity)
    {
        // Event classes live in this assembly, so their plain names resolve.
        eventsThatShouldNotBeCalledWhenOffline.ForEach(name => entity.AddEventsThatShouldNotBeCalledWhenOffline(Type.GetType(name)));
    }

    public override void RegisterSelf(ConfigurationManager manager)
    {
        manager.Register<AdjustAnalyticsManager>(this);
    }
}
