/*
 * Context condition that holds only while the current level's id, converted to text, equals the
 * stored levelId string.
 */
using Norbevex.Foundation.Base;
using UnityEngine;

public class FtueContextCondition : GameContexCondition
{
    public readonly string levelId;

    public FtueContextCondition(string levelId)
    {
        this.levelId = levelId;
    }

    public bool IsSatisfied()
    {
        return ServiceLocator.Find<LevelManager>().CurrentLevel().id.ToString().Equals(levelId);
    }
}
