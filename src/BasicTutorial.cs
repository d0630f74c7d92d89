/*
 * Base for tutorials whose trigger needs both a matching event and a true context condition;
 * subclasses decide what activation does through the manager they are given.
 */
using Norbevex.Foundation.Base;

public abstract class BasicTutorial : Tutorial
{
    private GameContexCondition contextCondition;
    private GameEventCondition eventCondition;

    public abstract void Activate(TutorialManager manager);

    protected BasicTutorial(GameContexCondition contextCondition, GameEventCondition eventCondition)
    {
        this.contextCondition = contextCondition;
        this.eventCondition = eventCondition;
    }

    public bool IsTriggerSatisfied(GameEvent evt)
    {
        // The context check runs only after the event matches, because && short-circuits.
        return eventCondition.IsSatisfied(evt) && contextCondition.IsSatisfied();
    }
}
