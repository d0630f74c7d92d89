/*
 * Matches a game event only when it is an instance of the stored type or a subclass of it, so a
 * null event never matches.
 */
using System;
using Norbevex.Foundation.Base;

public class BasicGameEventCondition : GameEventCondition
{
    private Type eventType;

    public BasicGameEventCondition(Type eventType)
    {
        this.eventType = eventType;
    }

    public bool IsSatisfied(GameEvent evt)
    {
        return eventType.IsInstanceOfType(evt);
    }
}
