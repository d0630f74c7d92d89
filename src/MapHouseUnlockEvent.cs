/*
 * Map analytic event holding a single chunk id, assigned by its constructor.
 */
using Norbevex.Foundation.Base;

public class MapHouseUnlockEvent : MapAnalyticEvents
{
    public int chunkId;

    public MapHouseUnlockEvent(int chunkId)
    {
        this.chunkId = chunkId;
    }
}
