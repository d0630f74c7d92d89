/*
 * Holds the daily-reward settings as a Unity asset and registers itself with the
 * ConfigurationManager under DailyRewardManager. Configure passes interval, basicFreeCoin1,
 * basicFreeCoin2 and maxFreeEntry to Init in that order.
 */
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Unity.Configuration;

public class DailyRewardManagerConfigurer : ScriptableConfiguration, Configurer<DailyRewardManager>
{
    public double interval;
    public int basicFreeCoin1;
    public int basicFreeCoin2;
    public int maxFreeEntry;

    public void Configure(DailyRewardManager entity)
    {
        entity.Init(interval, basicFreeCoin1, basicFreeCoin2, maxFreeEntry);
    }

    public override void RegisterSelf(ConfigurationManager manager)
    {
        manager.Register<DailyRewardManager>(this);
    }
}
