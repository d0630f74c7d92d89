/*
 * Answers live-ops availability checks from its own fields instead of a server;
 * ConfigurationManager fills those fields at construction. The result is delivered at once or
 * after a scheduled delay.
 */
using System;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Unity;
using UnityEngine;

public class FakeLiveOpsServerCommunicator : LiveOpsServerCommunicator
{
    /// <summary>
    /// Defaults to Fail, so an unconfigured instance calls the failure callback.
    /// </summary>
    public RequestResult availabilityRequestResult = RequestResult.Fail;

    public bool isLiveOpsActive = false;
    public DateTime endOfLiveOpsDateTime;
    public float communicationDelay = 0.0f;

    public FakeLiveOpsServerCommunicator()
    {
        ServiceLocator.Find<ConfigurationManager>().Configure(this);

        Debug.Log(
            "Using FakeLiveOpsServerCommunicator. Please don't use this in the production release.");
    }

    public void CheckAvailability(Action<bool, DateTime> onSuccess, Action onFailure)
    {
        ProcessCommunication(() =>
        {
            if (availabilityRequestResult == RequestResult.Fail)
                onFailure();
            else
                onSuccess(isLiveOpsActive, endOfLiveOpsDateTime);
        });
    }

    void ProcessCommunication(Action action)
    {
        // With a delay of zero or less, the callback runs before CheckAvailability returns;
        // otherwise UnityClock runs it later.
        if (communicationDelay <= 0)
            action();
        else
            ServiceLocator.Find<UnityClock>().Schedule(communicationDelay, action, this);
    }

    public enum RequestResult
    {
        Fail,
        Success,
    }
}
