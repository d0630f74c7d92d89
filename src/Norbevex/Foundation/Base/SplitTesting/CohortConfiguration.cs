using Norbevex.Foundation.Base.Configuration;

namespace Norbevex.Foundation.Base.SplitTesting
{
    /// <summary>
    /// The configurers that make up one cohort of a split test.
    /// </summary>
    public interface CohortConfiguration
    {
        int ID();
        void RegisterConfigurations(ConfigurationManager configurationManager);
    }
}
