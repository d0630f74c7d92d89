/*
 * Base for analytics services that listen to game events; the template subclass passes each event
 * to ProcessEvent and logs any exception with the concrete type, so none escapes OnEvent to the
 * dispatcher.
 */
using Norbevex.Foundation.Base;
using System;
using UnityEngine;

public abstract class AnalyticsManager : Service, EventListener
{
    public abstract void Init();

    public abstract void OnEvent(GameEvent evt, object sender);
}

public abstract class AnalyticsManagerTemplate : AnalyticsManager
{
    public override void OnEvent(GameEvent evt, object sender)
    {
        try
        {
            ProcessEvent(evt);
        }
        catch (Exception ex)
        {
            Debug.LogErrorFormat("There was an error in {0}: {1}", GetType(), ex);
        }
    }

    protected abstract void ProcessEvent(GameEvent evt);
}
