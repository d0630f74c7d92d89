/*
 * Chooses between two sets of scriptable configurations, live-ops or default, and registers the
 * chosen set with ConfigurationManager. ManageLiveOps asks the communicator for availability. A
 * success stores the active flag and end date, while a failure keeps the previous values. Either
 * way, it then registers the set matching the active flag and invokes the done callback.
 * Configurations must be added before the answer arrives, because the lists are read only at
 * registration time.
 */
using System;
using System.Collections.Generic;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Configuration;

using Norbevex.Foundation.Unity.Configuration;
using UnityEngine;

public class LiveOpsManager : Service
{
    private bool isActive = false;
    private DateTime endOfLiveOpsDate;

    private readonly LiveOpsServerCommunicator communicationManager;
    private readonly List<ScriptableConfiguration> defaultConfigurations = new List<ScriptableConfiguration>();
    private readonly List<ScriptableConfiguration> liveOpsConfigurations = new List<ScriptableConfiguration>();

    /// <summary>
    /// Starts as a no-op; ManageLiveOps replaces it with the caller's callback.
    /// </summary>
    private Action onAssignmentDoneCallback = () => { }; 

    public LiveOpsManager(LiveOpsServerCommunicator communicationManager)
    {
        this.communicationManager = communicationManager;

        ServiceLocator.Find<ConfigurationManager>().Configure(this);
    }

    public void AddDefaultConfiguration(ScriptableConfiguration configuration)
    {
        defaultConfigurations.Add(configuration);
    }

    public void AddLiveOpsConfigurations(ScriptableConfiguration configuration)
    {
        liveOpsConfigurations.Add(configuration);
    }

    public void ManageLiveOps(Action onAssignmentDone)
    {
        onAssignmentDoneCallback = onAssignmentDone;
        TryRequestFromServer();
    }

    private void TryRequestFromServer()
    {
        communicationManager.CheckAvailability(OnRequestSucceeded, OnRequestFailed);
    }

    private void OnRequestSucceeded(bool isActive, DateTime endOfLiveOpsDate)
    {
        this.isActive = isActive;
        this.endOfLiveOpsDate = endOfLiveOpsDate;
        ManageLiveOpsConfigurations();
    }
    
    /// <summary>
    /// The active flag keeps its last value, false unless set earlier, so a failed first request
    /// registers the default set.
    /// </summary>
    private void OnRequestFailed()
    {
        Debug.Log("Requesting live ops data failed!");
        ManageLiveOpsConfigurations();
    }

    private void ManageLiveOpsConfigurations()
    {
        ManageConfigurations();
        onAssignmentDoneCallback();
    }

    private void ManageConfigurations()
    {
        RegisterConfigurations(isActive ? liveOpsConfigurations : defaultConfigurations);
    }

    void RegisterConfigurations(List<ScriptableConfiguration> configurations)
    {
        ConfigurationManager manager = ServiceLocator.Find<ConfigurationManager>();
        foreach (ScriptableConfiguration configuration in configurations)
        {
            configuration.RegisterSelf(manager);
        }
    }

    /// <summary>
    /// Only stores the flag; nothing is registered until ManageLiveOpsAfterLoadingLocalData or a
    /// new request runs.
    /// </summary>
    public void SetAvailability(bool isActive)
    {
        this.isActive = isActive;
    }
    
    public void SetEndOfLiveOpsDate(DateTime date)
    {
        endOfLiveOpsDate = date;
    }

    public bool IsActive()
    {
        return isActive;
    }

    public DateTime EndOfLiveOpsDate()
    {
        return endOfLiveOpsDate;
    }

    /// <summary>
    /// Re-registers the set for the current flag without calling the done callback.
    /// </summary>
    public void ManageLiveOpsAfterLoadingLocalData()
    {
        ManageConfigurations();
    }
}
