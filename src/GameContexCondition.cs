/// <summary>
/// Tells whether the game is in the state a tutorial belongs to, such as a given level.
/// </summary>
public interface GameContexCondition
{
    bool IsSatisfied();
}
