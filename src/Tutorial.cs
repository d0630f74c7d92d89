using Norbevex.Foundation.Base;

/// <summary>
/// A tutorial the TutorialManager starts on the first game event that satisfies its trigger.
/// </summary>
public interface Tutorial
{
    void Activate(TutorialManager manager);
    bool IsTriggerSatisfied(GameEvent evt);
}
