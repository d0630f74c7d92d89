/*
 * Level-info analytic event with no extra fields beyond the inherited level id.
 */
using Norbevex.Foundation.Base;

public class LevelInfoCloseEvent : LevelInfoAnalyticEvents
{
    public LevelInfoCloseEvent(int levelId) : base(levelId)
    {
    }
}
