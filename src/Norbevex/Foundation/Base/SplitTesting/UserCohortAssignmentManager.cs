using System;
using System.Collections.Generic;
using Norbevex.Foundation.Base.Configuration;

namespace Norbevex.Foundation.Base.SplitTesting
{
    /// <summary>
    /// Gives the player a split-test cohort once, from the server, and keeps it. Every run then
    /// registers that cohort's configuration, before the services that read it are created.
    /// </summary>
    public class UserCohortAssignmentManager : Service
    {
        private const int UnassignedCohortId = -1;

        private readonly SplitTestServerCommunicator communicator;
        private readonly List<CohortConfiguration> cohortConfigurations = new List<CohortConfiguration>();
        private int assignedCohortId = UnassignedCohortId;

        public UserCohortAssignmentManager(SplitTestServerCommunicator communicator)
        {
            this.communicator = communicator;

            ServiceLocator.Find<ConfigurationManager>().Configure(this);
        }

        public void AddCohortConfiguration(CohortConfiguration cohortConfiguration)
        {
            cohortConfigurations.Add(cohortConfiguration);
        }

        public int AssignedCohortId()
        {
            return assignedCohortId;
        }

        public void SetAssignedCohortId(int cohortId)
        {
            assignedCohortId = cohortId;
        }

        /// <summary>
        /// next runs in every case. When the server fails, the player stays unassigned on the
        /// default configuration and is asked for again on the next run.
        /// </summary>
        public void ManageUserCohort(Action next)
        {
            if (assignedCohortId != UnassignedCohortId)
            {
                ApplyCohortConfiguration();
                next();
                return;
            }

            communicator.RequestUserCohort(
                (cohortId) =>
                {
                    assignedCohortId = cohortId;
                    ApplyCohortConfiguration();
                    next();
                },
                next);
        }

        private void ApplyCohortConfiguration()
        {
            var configurationManager = ServiceLocator.Find<ConfigurationManager>();
            foreach (var cohortConfiguration in cohortConfigurations)
            {
                if (cohortConfiguration.ID() == assignedCohortId)
                {
                    cohortConfiguration.RegisterConfigurations(configurationManager);
                }
            }
        }
    }
}
