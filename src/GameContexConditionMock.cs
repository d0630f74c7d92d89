/// <summary>
/// Condition stub whose IsSatisfied returns true in every case, ignoring all game state.
/// </summary>
public class GameContexConditionMock : GameContexCondition
{
    public bool IsSatisfied()
    {
        return true;
    }
}
