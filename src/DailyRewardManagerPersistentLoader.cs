using System;
using Norbevex.Foundation.Base.PersistentData;

/// <summary>
/// Only the claim time is kept; whether the reward is offered at all is switched on in each
/// session by DailyRewardToggleActiveness.
/// </summary>
public class DailyRewardManagerPersistentLoader : PlayerPrefsPersistentDataLoader<DailyRewardManagerPersistentLoader.Data>
{
    private readonly DailyRewardManager manager;

    public DailyRewardManagerPersistentLoader(DailyRewardManager dailyRewardManager) : base("DailyRewardManager")
    {
        manager = dailyRewardManager;
    }

    protected override void Load(Data data)
    {
        if (data != null)
        {
            manager.SetLastDailyRewardTime(TimeConvertor.UnixTimeToDateTime(data.lastDailyRewardTime).ToLocalTime());
        }
    }

    protected override Data DataToSave()
    {
        return new Data { lastDailyRewardTime = TimeConvertor.DateTimeToUnixTime(manager.LastDailyRewardTime()).ToString() };
    }

    [Serializable]
    public class Data
    {
        public string lastDailyRewardTime;
    }
}
