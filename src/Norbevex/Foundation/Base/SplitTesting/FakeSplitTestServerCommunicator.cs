using System;
using Norbevex.Bazaar.NiceJson;
using Norbevex.Foundation.Base.Configuration;
using UnityEngine;

namespace Norbevex.Foundation.Base.SplitTesting
{
    /// <summary>
    /// Stands in for the split-test server: the cohort answer comes from the
    /// fields, which its configurer sets, and arrives before the request returns.
    /// </summary>
    public class FakeSplitTestServerCommunicator : SplitTestServerCommunicator
    {
        public bool isServerAvailable = false;
        public int cohortId;

        public FakeSplitTestServerCommunicator()
        {
            ServiceLocator.Find<ConfigurationManager>().Configure(this);

            Debug.Log("Using FakeSplitTestServerCommunicator. Please don't use this in the production release.");
        }

        public void RequestUserCohort(Action<int> onSuccess, Action onFailure)
        {
            if (isServerAvailable)
                onSuccess(cohortId);
            else
                onFailure();
        }

        /// <summary>
        /// There is no balance configuration to give, so this fails and the game keeps the
        /// configuration it has.
        /// </summary>
        public void RequestBalanceConfig(int cohortIndex, Action<JsonObject> onSuccess, Action onFailure)
        {
            onFailure();
        }
    }
}
