/*
 * Level-info analytic event pairing the inherited level id with an event id string.
 */
using Norbevex.Foundation.Base;

public class LevelInfoStartEvent : LevelInfoAnalyticEvents
{
    public string eventId;

    public LevelInfoStartEvent(int levelId, string eventId) : base(levelId)
    {
        this.eventId = eventId;
    }
}
