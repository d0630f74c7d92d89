/*
 * Saves and restores the player's split-test cohort ID through one PlayerPrefs entry: Load hands a
 * stored ID to the cohort manager, and Save reads the current one back.
 */
using System;
using Norbevex.Foundation.Base.PersistentData;

namespace Norbevex.Foundation.Base.SplitTesting
{
    public class CohortAssignmentManagerPersistentLoader : PlayerPrefsPersistentDataLoader<CohortAssignmentManagerPersistentLoader.Data>
    {
        private readonly UserCohortAssignmentManager manager;

        /// <summary>
        /// The key passed to the base class names the PlayerPrefs entry, so changing it loses any
        /// cohort saved under the old key.
        /// </summary>
        public CohortAssignmentManagerPersistentLoader(UserCohortAssignmentManager userCohortAssignmentManager) : base("UserCohortAssignmentManager")
        {
            manager = userCohortAssignmentManager;
        }

        /// <summary>
        /// With nothing stored the player stays unassigned.
        /// </summary>
        protected override void Load(Data data)
        {
            if (data != null)
            {
                manager.SetAssignedCohortId(data.assignedCohortId);
            }
        }

        protected override Data DataToSave()
        {
            // An unassigned player is saved as -1 and reloaded as -1, so they stay unassigned and
            // are asked for a cohort again.
            return new Data { assignedCohortId = manager.AssignedCohortId() };
        }

        [Serializable]
        public class Data
        {
            public int assignedCohortId;
        }
    }
}
