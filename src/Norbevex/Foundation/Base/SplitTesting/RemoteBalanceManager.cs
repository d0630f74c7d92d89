/*
 * Fetches the balance config for the user's assigned cohort and applies it through a fresh
 * RemoteBalanceParsingManager; when the request fails it re-parses the last cached config if one
 * exists. In either path onDataInitializedCallback is invoked once parsing returns, or at once
 * when nothing is cached.
 */
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Unity.Configuration;
using System;
using UnityEngine;
using NiceJson = Norbevex.Bazaar.NiceJson;

namespace Norbevex.Foundation.Base.SplitTesting
{
    public class RemoteBalanceManager : Service
    {
        private ConfigurationManager configurationManager;
        private Action onDataInitializedCallback;
        private int balanceConfigVersion;
        private NiceJson.JsonObject lastBalanceConfigData;

        public RemoteBalanceManager()
        {
            // Requires ConfigurationManager to be registered with ServiceLocator before
            // construction, since Find throws otherwise.
            configurationManager = ServiceLocator.Find<ConfigurationManager>();
        }

        public NiceJson.JsonObject LastBalanceConfigData()
        {
            return lastBalanceConfigData;
        }

        public void SetLastBalanceConfigData(NiceJson.JsonObject balanceConfigData)
        {
            lastBalanceConfigData = balanceConfigData;
        }

        public void InitializeServerData(Action onInitializedCallback)
        {
            onDataInitializedCallback = onInitializedCallback;
            // The callback is stored first because both ParseConfigData and OnConnectionFailure
            // invoke it later.
            ServiceLocator.Find<SplitTestServerCommunicator>().RequestBalanceConfig(ServiceLocator.Find<UserCohortAssignmentManager>().AssignedCohortId(), ParseConfigData, OnConnectionFailure);
        }

        public void SetBalanceConfigVersion(int version)
        {
            balanceConfigVersion = version;
        }

        public int BalanceConfigVersion()
        {
            return balanceConfigVersion;
        }

        private void OnConnectionFailure()
        {
            TryRestoreLastBalanceConfigData();
        }

        private void TryRestoreLastBalanceConfigData()
        {
            Debug.Log("TryRestoreLastBalanceConfigData");
            if (lastBalanceConfigData != null)
            {
                ParseConfigData(lastBalanceConfigData);
            }
            else
            {
                // With no cached data nothing is applied, but the callback still runs.
                onDataInitializedCallback.Invoke();
            }
        }

        private void ParseConfigData(NiceJson.JsonObject configData)
        {
            // Cached before parsing, so a later connection failure can re-apply this data;
            // balanceConfigVersion is set during Parse, and is -1 when configVersion is absent.
            lastBalanceConfigData = configData;
            var parsingManager = new RemoteBalanceParsingManager();
            parsingManager.Parse(configData, configurationManager, this);
            Debug.Log("Config Version: " + balanceConfigVersion);
            onDataInitializedCallback.Invoke();
        }
    }
}
