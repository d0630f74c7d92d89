/*
 * Gives the ButterflyController the butterfly number set on this asset; RegisterSelf makes the
 * configuration manager use this asset for that controller.
 */
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Unity.Configuration;

public class ButterflyControllerConfigurer : ScriptableConfiguration, Configurer<ButterflyController>
{
    public int butterflyNumber;

    public void Configure(ButterflyController entity)
    {
        entity.SetButterflyNumber(butterflyNumber);
    }

    public override void RegisterSelf(ConfigurationManager manager)
    {
        manager.Register<ButterflyController>(this);
    }
}
