/*
 * Registered under the cohort manager's type by RegisterSelf, so the manager's constructor call to
 * ConfigurationManager.Configure reaches Configure here and receives every listed master.
 */
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Base.SplitTesting;
using Norbevex.Foundation.Unity.Configuration;

namespace Norbevex.Foundation.Unity.SplitTesting
{
    /// <summary>
    /// Gives the cohort manager every cohort's configuration; it registers the one of the assigned
    /// cohort.
    /// </summary>
    public class UserCohortAssignmentManagerConfigurer : ScriptableConfiguration, Configurer<UserCohortAssignmentManager>
    {
        public CohortConfigurationMaster[] cohortConfigurations;

        public void Configure(UserCohortAssignmentManager entity)
        {
            foreach (var cohortConfiguration in cohortConfigurations)
            {
                // Order is kept, and a duplicate entry is added again and registers twice for its
                // cohort.
                entity.AddCohortConfiguration(cohortConfiguration);
            }
        }

        public override void RegisterSelf(ConfigurationManager manager)
        {
            manager.Register<UserCohortAssignmentManager>(this);
        }
    }
}
