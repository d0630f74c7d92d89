/*
 * Holds when the current level's numeric id is at or above the stored id.
 */
using Norbevex.Foundation.Base;

public class LevelAfterContextCondition : GameContexCondition
{
    public readonly string levelId;

    public LevelAfterContextCondition(string levelId)
    {
        this.levelId = levelId;
    }

    public bool IsSatisfied()
    {
        // The string is parsed on every check, so a non-numeric id throws FormatException here.
        return ServiceLocator.Find<LevelManager>().CurrentLevel().id >= int.Parse(levelId);
    }
}
