/*
 * Passes the asset's pyramid configs to PyramidManager.InitConfigs. RegisterSelf makes it the
 * PyramidManager configurer and replaces any earlier one.
 */
using System.Collections.Generic;
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Unity.Configuration;

public class PyramidManagerConfigurer : ScriptableConfiguration, Configurer<PyramidManager>
{
    public List<PyramidConfig> pyramidConfigs;

    public void Configure(PyramidManager entity)
    {
        entity.InitConfigs(pyramidConfigs);
    }

    public override void RegisterSelf(ConfigurationManager manager)
    {
        manager.Register<PyramidManager>(this);
    }
}
