/*
 * Persists SpecialOfferManager state as JSON in PlayerPrefs under one key. Load parses the stored
 * Data, falls back to defaults when parsing gives null, and passes the values to the manager's
 * Init. Save reads the manager's current values back into Data and writes them. The trigger time
 * is kept as a Unix-time string converted through TimeConvertor.
 */
using System;
using Norbevex.Foundation.Base.PersistentData;
using UnityEngine;

public class SpecialOfferManagerLoader : PersistentDataLoader
{
    private const string key = "SpecialOfferManager";

    private readonly SpecialOfferManager manager;

    public SpecialOfferManagerLoader(SpecialOfferManager specialOfferManager)
    {
        manager = specialOfferManager;
    }

    public void Load()
    {
        var rawStr = PlayerPrefs.GetString(key);
        var data = JsonUtility.FromJson<Data>(rawStr);
        // Defaults when parsing gives null: the current time, 1 session, 0 levels, trigger index
        // 1, both flags false and engagement index 0.
        if (data == null)
        {
            data = new Data(TimeConvertor.DateTimeToUnixTime(DateTime.Now).ToString(),
                1, 0, 1, false, false, 0);
        }

        // Each Load adds one to the saved session count, so each load counts a new session; a
        // saved 3 reaches the manager as 4, and the defaults give 2.
        manager.Init(TimeConvertor.UnixTimeToDateTime(data.lastTriggerTime),
            data.sessionsSinceLastTrigger + 1,
            data.levelsSinceLastTrigger,
            data.currentTriggerIndex,
            data.isExternallyDisabled,
            data.isSpecialOfferActive,
            data.currentEngagementFactorIndex);
    }

    /// <summary>
    /// Stores the manager's session count as it stands; the next Load adds the one again.
    /// </summary>
    public void Save()
    {
        var data = new Data(TimeConvertor.DateTimeToUnixTime(manager.LastTriggerTime()).ToString(),
            manager.SessionsSinceLastTrigger(),
            manager.LevelsSinceLastTrigger(),
            manager.CurrentTriggerIndex(),
            manager.IsExternallyDisabled(),
            manager.IsSpecialOfferActive(), manager.CurrentEngagementFactorIndex());
        var rawString = JsonUtility.ToJson(data);
        PlayerPrefs.SetString(key, rawString);
    }
    /// <summary>
    /// Serializable so JsonUtility can convert it; field names become the JSON keys, so renaming
    /// them leaves saved data unread.
    /// </summary>
    [Serializable]
    public class Data
    {
        //These should stay public for parser to work
        public string lastTriggerTime;
        public int sessionsSinceLastTrigger;
        public int levelsSinceLastTrigger;
        public int currentTriggerIndex;
        public bool isExternallyDisabled;
        public bool isSpecialOfferActive;
        public int currentEngagementFactorIndex;

        public Data(string lastTriggerTime, int sessionsSinceLastTrigger, int levelsSinceLastTrigger, 
            int currentTriggerIndex, bool isExternallyDisabled, bool isSpecialOfferActive, int currentEngagementFactorIndex)
        {
            this.lastTriggerTime = lastTriggerTime;
            this.sessionsSinceLastTrigger = sessionsSinceLastTrigger;
            this.levelsSinceLastTrigger = levelsSinceLastTrigger;
            this.currentTriggerIndex = currentTriggerIndex;
            this.isExternallyDisabled = isExternallyDisabled;
            this.isSpecialOfferActive = isSpecialOfferActive;
            this.currentEngagementFactorIndex = currentEngagementFactorIndex;
        }
    }
}
