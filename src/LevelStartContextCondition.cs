/*
 * Holds only when the current level's id, written as text, equals the stored id.
 */
using Norbevex.Foundation.Base;

public class LevelStartContextCondition : GameContexCondition
{
    public readonly string levelId;

    public LevelStartContextCondition(string levelId)
    {
        this.levelId = levelId;
    }

    public bool IsSatisfied()
    {
        // The id "0" matches any level without asking the level manager.
        if (levelId == "0")
        {
            return true;
        }

        // The comparison is textual, so a stored "05" never matches level 5.
        return ServiceLocator.Find<LevelManager>().CurrentLevel().id
            .ToString().Equals(levelId);
    }
}
