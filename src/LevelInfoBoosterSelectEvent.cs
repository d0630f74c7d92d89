/*
 * Level-info event subtype that only passes its level id to the base.
 */
using Norbevex.Foundation.Base;

public class LevelInfoBoosterSelectEvent : LevelInfoAnalyticEvents
{
    public LevelInfoBoosterSelectEvent(int levelId) : base(levelId)
    {
    }
}
