/*
 * Persists LevelManager's per-level progress along with its last and max played levels. Load
 * rebuilds the level states from configs before applying the saved rows. DataToSave turns every
 * LevelData into a plain serializable Level row.
 */
using System;
using System.Collections.Generic;
using Norbevex.Foundation.Base.PersistentData;

/// <summary>
/// Builds the level states from the configs, applies the stored progress, then sorts the levels of
/// each chunk, which needs the final LevelData objects.
/// </summary>
public class LevelManagerPersistentLoader : PlayerPrefsPersistentDataLoader<LevelManagerPersistentLoader.Data>
{
    private readonly LevelManager manager;

    public LevelManagerPersistentLoader(LevelManager levelManager) : base("LevelManager")
    {
        manager = levelManager;
    }

    protected override void Load(Data data)
    {
        // Unlike the other loaders, this one does not return on missing data. A first run still
        // builds the level states and sorts the chunks, with no saved rows and both played-level
        // values at 0.
        data = data ?? new Data();
        manager.InitData();
        foreach (var level in data.levels)
        {
            // This runs after InitData, which builds the level states that these saved rows update
            // by id.
            manager.UpdateLevelData(level.id, level.star, level.maxStar, level.isUnlocked, level.roundPlayed, level.roundWon);
        }
        manager.SetLastPlayedLevel(data.lastPlayedLevel);
        manager.SetMaxPlayedLevel(data.maxPlayedLevel);
        manager.InitializeChunkLevelsSortedByIndex();
    }

    protected override Data DataToSave()
    {
        var data = new Data { lastPlayedLevel = manager.LastPlayedLevel(), maxPlayedLevel = manager.MaxPlayedLevel() };
        foreach (var level in manager.GetAllLevelData())
        {
            data.levels.Add(new Level
            {
                id = level.id,
                star = level.star,
                maxStar = level.maxStar,
                isUnlocked = level.isUnlocked,
                roundPlayed = level.roundPlayed,
                roundWon = level.roundWon
            });
        }
        return data;
    }

    [Serializable]
    public class Data
    {
        public List<Level> levels = new List<Level>();
        public int lastPlayedLevel;
        public int maxPlayedLevel;
    }

    [Serializable]
    public class Level
    {
        public int id;
        public int star;
        public int maxStar;
        public bool isUnlocked;
        public int roundPlayed;
        public int roundWon;
    }
}
