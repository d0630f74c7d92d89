/*
 * Another level-info event subtype; the constructor forwards the level id unchanged.
 */
using Norbevex.Foundation.Base;

public class LevelInfoBoosterSelectLockEvent : LevelInfoAnalyticEvents
{
    public LevelInfoBoosterSelectLockEvent(int levelId) : base(levelId)
    {
    }
}
