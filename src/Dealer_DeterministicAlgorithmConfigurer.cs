/*
 * Carries four dealer tuning factors and registers under Dealer_DeterministicAlgorithm, so the
 * ConfigurationManager can match this asset to that type.
 */
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Unity.Configuration;

public class Dealer_DeterministicAlgorithmConfigurer : ScriptableConfiguration, Configurer<Dealer_DeterministicAlgorithm>
{
    public float globalDifficultyFactor;
    public float globalUnlinkedFactor;
    public float ropeFactor;
    public float butterflyFactor;

    /// <summary>
    /// The two global factors are written straight into public fields, while the rope and butterfly
    /// factors go through setters.
    /// </summary>
    public void Configure(Dealer_DeterministicAlgorithm entity)
    {
        entity.globalDifficultyFactor = globalDifficultyFactor;
        entity.globalUnlinkedFactor = globalUnlinkedFactor;
        entity.SetRopeFactor(ropeFactor);
        entity.SetButterflyFactor(butterflyFactor);
    }

    public override void RegisterSelf(ConfigurationManager manager)
    {
        manager.Register<Dealer_DeterministicAlgorithm>(this);
    }
}
