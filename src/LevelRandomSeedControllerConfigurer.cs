/*
 * Registers under LevelRandomSeedController and passes the seeds to its Init. The list object
 * itself is handed over, so the controller and this asset share it.
 */
using System.Collections.Generic;
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Unity.Configuration;

public class LevelRandomSeedControllerConfigurer : ScriptableConfiguration, Configurer<LevelRandomSeedController>
{
    public List<int> seeds;

    public void Configure(LevelRandomSeedController entity)
    {
        entity.Init(seeds);
    }

    public override void RegisterSelf(ConfigurationManager manager)
    {
        manager.Register<LevelRandomSeedController>(this);
    }
}
