/*
 * Base analytic event for level-info events, holding only the integer level id.
 */
using Norbevex.Foundation.Base;

public class LevelInfoAnalyticEvents : AnalyticEvents
{
    public int levelId;

    public LevelInfoAnalyticEvents(int levelId)
    {
        this.levelId = levelId;
    }
}
