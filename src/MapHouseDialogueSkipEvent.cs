/*
 * Map analytic event carrying a chunk id; DialogueIcon raises it when its dialogue ends.
 */
using Norbevex.Foundation.Base;

public class MapHouseDialogueSkipEvent : MapAnalyticEvents
{
    public int chunkId;

    public MapHouseDialogueSkipEvent(int chunkId)
    {
        this.chunkId = chunkId;
    }
}
