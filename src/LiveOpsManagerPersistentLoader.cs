/*
 * Persists whether live ops are active and when they end. The end date is stored as Unix time in a
 * string and restored as local time.
 */
using System;
using Norbevex.Foundation.Base.PersistentData;

/// <summary>
/// Restores the last live-ops state and registers the configuration set it selects.
/// </summary>
public class LiveOpsManagerPersistentLoader : PlayerPrefsPersistentDataLoader<LiveOpsManagerPersistentLoader.Data>
{
    private readonly LiveOpsManager manager;

    public LiveOpsManagerPersistentLoader(LiveOpsManager liveOpsManager) : base("LiveOpsManager")
    {
        manager = liveOpsManager;
    }

    protected override void Load(Data data)
    {
        // With no saved data, the manager's state is left as it is and
        // ManageLiveOpsAfterLoadingLocalData is not called.
        if (data == null)
        {
            return;
        }

        manager.SetAvailability(data.isActive);
        manager.SetEndOfLiveOpsDate(TimeConvertor.UnixTimeToDateTime(data.endOfLiveOpsDate).ToLocalTime());
        // This is called last, so it runs with the restored availability and end date already set.
        manager.ManageLiveOpsAfterLoadingLocalData();
    }

    protected override Data DataToSave()
    {
        return new Data
        {
            isActive = manager.IsActive(),
            endOfLiveOpsDate = TimeConvertor.DateTimeToUnixTime(manager.EndOfLiveOpsDate()).ToString()
        };
    }

    [Serializable]
    public class Data
    {
        public bool isActive;
        public string endOfLiveOpsDate;
    }
}
