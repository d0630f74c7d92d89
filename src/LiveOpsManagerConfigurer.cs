/*
 * Registers under LiveOpsManager. In Configure it adds every default configuration and then every
 * live-ops configuration to the manager, each in list order.
 */
using System.Collections.Generic;
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Unity.Configuration;

public class LiveOpsManagerConfigurer : ScriptableConfiguration, Configurer<LiveOpsManager>
{
    public List<ScriptableConfiguration> defaultConfigurations;
    public List<ScriptableConfiguration> liveOpsConfigurations;

    public void Configure(LiveOpsManager entity)
    {
        // Both lists must be assigned, because ForEach is called on them directly.
        defaultConfigurations.ForEach(entity.AddDefaultConfiguration);
        liveOpsConfigurations.ForEach(entity.AddLiveOpsConfigurations);
    }

    public override void RegisterSelf(ConfigurationManager manager)
    {
        manager.Register<LiveOpsManager>(this);
    }
}
