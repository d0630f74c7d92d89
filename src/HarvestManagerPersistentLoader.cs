/*
 * Saves and restores HarvestManager's last harvest time and its externally-available flag, under
 * the name "HarvestManager" given to the PlayerPrefs-based base loader.
 */
using System;
using Norbevex.Foundation.Base.PersistentData;

/// <summary>
/// The harvest time is stored as Unix time and restored as local time, which the manager measures
/// against.
/// </summary>
public class HarvestManagerPersistentLoader : PlayerPrefsPersistentDataLoader<HarvestManagerPersistentLoader.Data>
{
    private readonly HarvestManager manager;

    public HarvestManagerPersistentLoader(HarvestManager harvestManager) : base("HarvestManager")
    {
        manager = harvestManager;
    }

    protected override void Load(Data data)
    {
        // With nothing stored, the manager keeps whatever values it already has.
        if (data == null)
        {
            return;
        }

        manager.SetLastHarvestTime(TimeConvertor.UnixTimeToDateTime(data.lastHarvestTime).ToLocalTime());
        manager.SetExternallyHarvestAvailable(data.externallyHarvestAvailable);
    }

    protected override Data DataToSave()
    {
        // The time goes through DateTimeToUnixTime and is stored as a string. Load hands that
        // string back to UnixTimeToDateTime.
        return new Data
        {
            lastHarvestTime = TimeConvertor.DateTimeToUnixTime(manager.LastHarvestTime()).ToString(),
            externallyHarvestAvailable = manager.ExternallyHarvestAvailable()
        };
    }

    [Serializable]
    public class Data
    {
        public string lastHarvestTime;
        public bool externallyHarvestAvailable;
    }
}
