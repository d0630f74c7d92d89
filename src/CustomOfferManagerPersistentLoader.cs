/*
 * Saves and restores the custom offer state: the shop purchase maximum, the current, last active
 * and last purchased offers, whether the idle timer runs, and the idle, active and cooldown start
 * times. Times are saved as Unix time strings and come back as local DateTimes. On load, the whole
 * state is handed to CustomOfferManager.Init in one call.
 */
using System;
using Norbevex.Foundation.Base.PersistentData;

/// <summary>
/// Init always runs, on a first run with no purchases and every timer at
/// CustomOfferManager.DefaultDateTime(), because it decides the offer state for this session.
/// </summary>
public class CustomOfferManagerPersistentLoader : PlayerPrefsPersistentDataLoader<CustomOfferManagerPersistentLoader.Data>
{
    private readonly CustomOfferManager manager;

    public CustomOfferManagerPersistentLoader(CustomOfferManager customOfferManager) : base("CustomOfferManager")
    {
        manager = customOfferManager;
    }

    protected override void Load(Data data)
    {
        if (data == null)
        {
            // The default time is put into the same Unix string form as saved times, so a first
            // run takes the same path as saved data, with every offer number at 0 and the idle
            // timer off.
            string defaultTime = TimeConvertor.DateTimeToUnixTime(CustomOfferManager.DefaultDateTime()).ToString();
            data = new Data { idleStartTime = defaultTime, activeStartTime = defaultTime, coolDownStartTime = defaultTime };
        }

        // Init takes its values by position; the three times come in the order idle, active,
        // cooldown.
        manager.Init(data.maxShopPurchase,
            data.currentActiveCustomOffer,
            data.lastActiveCustomOffer,
            data.lastPurchasedCustomOffer,
            data.isIdleTimerActive,
            TimeConvertor.UnixTimeToDateTime(data.idleStartTime).ToLocalTime(),
            TimeConvertor.UnixTimeToDateTime(data.activeStartTime).ToLocalTime(),
            TimeConvertor.UnixTimeToDateTime(data.coolDownStartTime).ToLocalTime());
    }

    protected override Data DataToSave()
    {
        return new Data
        {
            maxShopPurchase = manager.MaxShopPurchase(),
            currentActiveCustomOffer = manager.CurrentActiveCustomOffer(),
            lastActiveCustomOffer = manager.LastActiveCustomOffer(),
            lastPurchasedCustomOffer = manager.LastPurchasedCustomOffer(),
            isIdleTimerActive = manager.IsIdleTimerActive(),
            idleStartTime = TimeConvertor.DateTimeToUnixTime(manager.IdleStartTime()).ToString(),
            activeStartTime = TimeConvertor.DateTimeToUnixTime(manager.ActiveStartTime()).ToString(),
            coolDownStartTime = TimeConvertor.DateTimeToUnixTime(manager.CoolDownStartTime()).ToString()
        };
    }

    [Serializable]
    public class Data
    {
        public int maxShopPurchase;
        public int currentActiveCustomOffer;
        public int lastActiveCustomOffer;
        public int lastPurchasedCustomOffer;
        public bool isIdleTimerActive;
        /// <summary>
        /// Each start time is a Unix time string written by DateTimeToUnixTime in DataToSave, or
        /// from the default time on a first run.
        /// </summary>
        public string idleStartTime;
        public string activeStartTime;
        public string coolDownStartTime;
    }
}
