/*
 * Map analytic event that records which chunk id it concerns, set at construction.
 */
using Norbevex.Foundation.Base;

public class MapHouseOpenEvent : MapAnalyticEvents
{
    public int chunkId;

    public MapHouseOpenEvent(int chunkId)
    {
        this.chunkId = chunkId;
    }
}
