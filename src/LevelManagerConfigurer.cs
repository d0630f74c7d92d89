/*
 * Registers under LevelManager and hands it the level config assets. They are passed through
 * ShallowCopy instead of handing over the serialized array itself.
 */
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Unity.Configuration;

public class LevelManagerConfigurer : ScriptableConfiguration, Configurer<LevelManager>
{
    public LevelConfig[] levelConfigs;

    public void Configure(LevelManager entity)
    {
        entity.InitConfigs(ShallowCopy(levelConfigs));
    }

    public override void RegisterSelf(ConfigurationManager manager)
    {
        manager.Register<LevelManager>(this);
    }
}
