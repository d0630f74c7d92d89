/*
 * Passes this asset's chunk configs, through ShallowCopy, to the ChunkManager when the
 * configuration manager configures it.
 */
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Unity.Configuration;

public class ChunkManagerConfigurer : ScriptableConfiguration, Configurer<ChunkManager>
{
    public ChunkConfig[] chunkConfigs;

    public void Configure(ChunkManager entity)
    {
        entity.InitConfigs(ShallowCopy(chunkConfigs));
    }

    public override void RegisterSelf(ConfigurationManager manager)
    {
        manager.Register<ChunkManager>(this);
    }
}
