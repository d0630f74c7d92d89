/*
 * Scriptable configuration that registers itself for RewardController and, when asked to configure
 * one, applies its reward modifier.
 */
using Norbevex.Foundation.Base.Configuration;

public class RewardControllerConfigurer : Norbevex.Foundation.Unity.Configuration.ScriptableConfiguration, Configurer<RewardController>
{
    public float rewardModifier;

    /// <summary>
    /// Copies the modifier onto the given controller through SetRewardModifier.
    /// </summary>
    public void Configure(RewardController entity)
    {
        entity.SetRewardModifier(rewardModifier);
    }

    public override void RegisterSelf(ConfigurationManager manager)
    {
        manager.Register<RewardController>(this);
    }
}
