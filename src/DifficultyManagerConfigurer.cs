/*
 * Carries the global difficulty and unlinked factors for DifficultyManager. It registers under
 * that type and, in Configure, copies both values onto the manager's public fields.
 */
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Unity.Configuration;

public class DifficultyManagerConfigurer : ScriptableConfiguration, Configurer<DifficultyManager>
{
    public float globalDifficultyFactor;
    public float globalUnlinkedFactor;

    public void Configure(DifficultyManager entity)
    {
        entity.globalDifficultyFactor = globalDifficultyFactor;
        entity.globalUnlinkedFactor = globalUnlinkedFactor;
    }

    public override void RegisterSelf(ConfigurationManager manager)
    {
        manager.Register<DifficultyManager>(this);
    }
}
