/*
 * Keeps tutorials in registration order and, for each game event, activates the first registered
 * tutorial that is not marked completed and whose trigger is satisfied. At most one tutorial
 * activates per event. The constructor configures the instance and subscribes it to the event
 * manager, so both services must be findable when it is built.
 */
using System.Collections.Generic;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Configuration;

public class BasicTutorialManager : TutorialManager, Service, EventListener
{
    private List<Tutorial> registeredTutorials = new List<Tutorial>();
    private HashSet<Tutorial> completedTutorials = new HashSet<Tutorial>();

    public BasicTutorialManager()
    {
        ServiceLocator.Find<ConfigurationManager>().Configure(this);
        ServiceLocator.Find<EventManager>().Register(this);
    }

    public void Register(Tutorial tutorial)
    {
        registeredTutorials.Add(tutorial);
    }

    public void MarkAsCompleted(Tutorial tutorial)
    {
        completedTutorials.Add(tutorial);
    }

    public void OnEvent(GameEvent evt, object sender)
    {
        foreach (Tutorial tutorial in registeredTutorials)
        {
            // Completion is looked up in a set, so marking the same tutorial twice has no further
            // effect. A tutorial registered twice is still skipped for both entries.
            if (completedTutorials.Contains(tutorial))
            {
                continue;
            }

            if (tutorial.IsTriggerSatisfied(evt))
            {
                tutorial.Activate(this);
                // Stopping here means a later matching tutorial waits for another event.
                return;
            }
        }
    }

    public ICollection<Tutorial> RegisteredTutorials()
    {
        // The stored list itself is returned, so callers that change it change the manager's
        // state.
        return registeredTutorials;
    }

    public ICollection<Tutorial> CompletedTutorials()
    {
        return completedTutorials;
    }
}
