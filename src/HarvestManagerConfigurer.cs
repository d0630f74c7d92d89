/*
 * Registers under HarvestManager and, in Configure, hands the interval and then the default salary
 * to its Init.
 */
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Unity.Configuration;

public class HarvestManagerConfigurer : ScriptableConfiguration, Configurer<HarvestManager>
{
    public double interval;
    public int defaultSalary;

    public void Configure(HarvestManager entity)
    {
        entity.Init(interval, defaultSalary);
    }

    public override void RegisterSelf(ConfigurationManager manager)
    {
        manager.Register<HarvestManager>(this);
    }
}
