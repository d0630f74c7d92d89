using Norbevex.Foundation.Base;

/// <summary>
/// Tells whether a game event is the one a tutorial starts on.
/// </summary>
public interface GameEventCondition
{
    bool IsSatisfied(GameEvent evt);
}
