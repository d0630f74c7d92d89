/*
 * Stores the three claim flags and the three last-use times, each time as a Unix time string made
 * by TimeConvertor. Load hands them back through the manager's setters, and save reads them from
 * its getters into a new Data.
 */
using System;
using Norbevex.Foundation.Base.PersistentData;

/// <summary>
/// Keeps the one-off claims and the times that start the ad, WhatsApp and SMS cooldowns. Times are
/// restored as local time, which the manager measures against.
/// </summary>
public class CreditManagerPersistentLoader : PlayerPrefsPersistentDataLoader<CreditManagerPersistentLoader.Data>
{
    private readonly CreditManager manager;

    public CreditManagerPersistentLoader(CreditManager creditManager) : base("CreditManager")
    {
        manager = creditManager;
    }

    protected override void Load(Data data)
    {
        // With no saved data the manager keeps the state it already had.
        if (data == null)
        {
            return;
        }

        manager.SetInstagramClaimState(data.isClaimedInstagramReward);
        manager.SetTelegramClaimState(data.isClaimedTelegramReward);
        manager.SetRateClaimState(data.isClaimedRateReward);
        manager.SetLastAdvertisementTime(TimeConvertor.UnixTimeToDateTime(data.lastAdvertisementTime).ToLocalTime());
        manager.SetLastWhatsappTime(TimeConvertor.UnixTimeToDateTime(data.lastWhatsappTime).ToLocalTime());
        manager.SetLastSmsTime(TimeConvertor.UnixTimeToDateTime(data.lastSmsTime).ToLocalTime());
    }

    protected override Data DataToSave()
    {
        // Each time is written as the string form of its Unix value, the form UnixTimeToDateTime
        // reads back on load.
        return new Data
        {
            isClaimedInstagramReward = manager.IsClaimedInstagramReward(),
            isClaimedTelegramReward = manager.IsClaimedTelegramReward(),
            isClaimedRateReward = manager.IsClaimedRateReward(),
            lastAdvertisementTime = TimeConvertor.DateTimeToUnixTime(manager.LastAdvertisementTime()).ToString(),
            lastWhatsappTime = TimeConvertor.DateTimeToUnixTime(manager.LastWhatsappTime()).ToString(),
            lastSmsTime = TimeConvertor.DateTimeToUnixTime(manager.LastSmsTime()).ToString()
        };
    }

    [Serializable]
    public class Data
    {
        public bool isClaimedInstagramReward;
        public bool isClaimedTelegramReward;
        public bool isClaimedRateReward;
        /// <summary>
        /// The times are kept as strings in the saved data, not as numbers.
        /// </summary>
        public string lastAdvertisementTime;
        public string lastWhatsappTime;
        public string lastSmsTime;
    }
}
