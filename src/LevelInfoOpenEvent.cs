/*
 * Level-info analytic event that also records the activity source alongside the level id.
 */
using Norbevex.Foundation.Base;

public class LevelInfoOpenEvent : LevelInfoAnalyticEvents
{
    public string activitySource;

    public LevelInfoOpenEvent(int levelId, string activitySource) : base(levelId)
    {
        this.activitySource = activitySource;
    }
}
