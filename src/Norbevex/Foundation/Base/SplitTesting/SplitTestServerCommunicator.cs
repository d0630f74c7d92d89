/*
 * Service that asks the split-test server for the player's cohort and for a cohort's balance JSON,
 * answering through callbacks.
 */
using System;
using Norbevex.Bazaar.NiceJson;

namespace Norbevex.Foundation.Base.SplitTesting
{
    public interface SplitTestServerCommunicator : Service
    {
        void RequestUserCohort(Action<int> onSuccess, Action onFailure);
        void RequestBalanceConfig(int cohortIndex, Action<JsonObject> onSuccess, Action onFailure);
    }
}
