/*
 * Keeps per-level progress (stars, unlock flag, play and win counts) for every configured level
 * and unlocks levels as they are won. InitConfigs registers configs, InitData then builds one
 * LevelData per config, and InitializeChunkLevelsSortedByIndex groups the normal levels by chunk;
 * later lookups index these dictionaries directly and throw on unknown ids. Normal levels advance
 * one by one inside a chunk and report to ChunkManager when the chunk ends. Challenge levels form
 * a 15-slot pyramid with rows of 5, 4, 3, 2 and 1 levels, reported to PyramidManager as rows and
 * pyramids fill. The level chosen by SetCurrentLevel is the reference point for next-level lookups
 * and for win handling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Configuration;
using UnityEngine;

public class LevelManager : Service
{
    private LevelData currentLevel;
    private int lastPlayedLevel;
    private int maxPlayedLevel;
    /// <summary>
    /// Starting with an empty delegate lets Invoke run even when nothing has subscribed.
    /// </summary>
    private Action<int> onCurrentLevelSet = delegate { };

    private readonly Dictionary<int, LevelConfig> levelConfigs = new Dictionary<int, LevelConfig>();
    /// <summary>
    /// Holds the same LevelData objects as levelData, not copies, so star and unlock changes made
    /// through either one show in both.
    /// </summary>
    private readonly Dictionary<int, List<LevelData>> chunkLevelsSortedByIndex = new Dictionary<int, List<LevelData>>();

    /// <summary>
    /// Not readonly because ClearData swaps in a fresh dictionary.
    /// </summary>
    private Dictionary<int, LevelData> levelData = new Dictionary<int, LevelData>();

    public LevelManager()
    {
        ServiceLocator.Find<ConfigurationManager>().Configure(this);
    }

    public void InitConfigs(ICollection<LevelConfig> configs)
    {
        foreach (LevelConfig config in configs)
        {
            // If two configs share an id, the first one is kept and later ones are skipped.
            if (!levelConfigs.ContainsKey(config.id))
            {
                levelConfigs.Add(config.id, config);
            }
        }
    }

    public void InitData()
    {
        foreach (KeyValuePair<int, LevelConfig> levelConfigPair in levelConfigs)
        {
            // Dictionary.Add throws on a repeated id, so calling this a second time without
            // ClearData fails.
            levelData.Add(levelConfigPair.Value.id, new LevelData(levelConfigPair.Value.id, 0, 0, false, 0, 0));
            levelData[levelConfigPair.Value.id].config = levelConfigPair.Value;
        }
    }

    public void UpdateLevelData(int id, int star, int maxStar, bool isUnlocked, int roundPlayed, int roundWon)
    {
        if (!levelData.ContainsKey(id))
        {
            return;
        }

        // Swaps in a new object instead of editing the old one, so chunk lists built earlier and
        // currentLevel keep pointing at the old object; call this before
        // InitializeChunkLevelsSortedByIndex.
        LevelData newLevelData = new LevelData(id, star, maxStar, isUnlocked, roundPlayed, roundWon);
        newLevelData.config = levelData[id].config;
        levelData[id] = newLevelData;
    }

    public void InitializeChunkLevelsSortedByIndex()
    {
        List<ChunkConfig> chunkConfigs = ServiceLocator.Find<ChunkManager>().GetAllConfigs();
        int chunkSize = chunkConfigs.Count;
        // Challenge levels are left out, so the chunk lists hold only normal levels.
        List<LevelData> normalLevels = levelData
            .Where(x => !x.Value.config.isChallengeLevel)
            .Select(x => x.Value)
            .ToList();

        for (int i = 0; i < chunkSize; i++)
        {
            List<LevelData> chunkLevels = normalLevels.FindAll(x => x.ChunkId == chunkConfigs[i].id);
            // After sorting, list position p holds Index p+1 when indexes run 1..n without gaps;
            // IsLastLevelOfChunk depends on that.
            chunkLevels.Sort((x, y) => x.Index - y.Index);
            // Add throws if a chunk id is already present, so this runs once per ClearData.
            chunkLevelsSortedByIndex.Add(chunkConfigs[i].id, chunkLevels);
        }
    }

    public List<LevelData> GetChunkLevelsSortedByIndex(int id)
    {
        return chunkLevelsSortedByIndex[id];
    }

    public void UnlockFirstLevelOfChunk(int chunkId)
    {
        List<LevelData> chunkLevels = GetChunkLevelsSortedByIndex(chunkId);
        // The chunk must contain a level with Index 1; otherwise Find returns null and reading its
        // id throws.
        UnlockLevel(chunkLevels.Find(x => x.Index == 1).id);
    }

    public List<LevelData> GetPyramidLevels(int id)
    {
        List<LevelData> pyramidLevels = levelData.Where(x => x.Value.config.isChallengeLevel && x.Value.config.pyramidId == id).Select(x => x.Value)
            .ToList();

        // Sorting by Index lets list position stand for the pyramid slot that
        // GetRowLevelsOfPyramid slices.
        pyramidLevels.Sort((x, y) => x.Index - y.Index);
        return pyramidLevels;
    }

    public void UnlockRowLevelsOfPyramid(int id, int row)
    {
        List<LevelData> pyramidRowLevels = GetRowLevelsOfPyramid(id, row);
        int pyramidRowLevelsSize = pyramidRowLevels.Count;

        for (int i = 0; i < pyramidRowLevelsSize; i++)
        {
            UnlockLevel(pyramidRowLevels[i].id);
        }
    }

    public List<LevelData> GetRowLevelsOfPyramid(int id, int row)
    {
        return GetRowLevelsOfPyramid(GetPyramidLevels(id), row);
    }

    public List<LevelData> GetRowLevelsOfPyramid(List<LevelData> pyramidLevels, int row)
    {
        // For row 3: 3 levels starting at position 9, so positions 9 to 11, which are Index 10 to
        // 12.
        int numberOfRowLevels = GetLevelNumberOfRow(row);
        int indexOfFirstLevelOfRow = GetLevelIndexOfRow(row);
        int indexOfLastLevelOfRow = indexOfFirstLevelOfRow + numberOfRowLevels;
        int size = pyramidLevels.Count;

        List<LevelData> rowLevels = new List<LevelData>(numberOfRowLevels);
        // The size check stops at the end of a pyramid that has fewer than 15 levels, so the row
        // comes back shorter instead of throwing.
        for (int i = indexOfFirstLevelOfRow; i < indexOfLastLevelOfRow && i < size; i++)
        {
            rowLevels.Add(pyramidLevels[i]);
        }

        return rowLevels;
    }

    /// <summary>
    /// Adds up the sizes of the rows above: row 1 gives 0, row 2 gives 5, row 3 gives 9, row 4
    /// gives 12, row 5 gives 14.
    /// </summary>
    private int GetLevelIndexOfRow(int row)
    {
        int index = 0;

        for (int i = 1; i < row; i++)
        {
            index += GetLevelNumberOfRow(i);
        }

        return index;
    }

    public int GetLevelNumberOfRow(int row)
    {
        // Row 1 holds 5 levels and row 5 holds 1, so the five rows cover 15 slots.
        return 6 - row;
    }

    public int GetRowNumberOfLevel(int id)
    {
        // Example: Index 7 gives slot 6, which lies between 5 and 9, so row 2. Slot 14 matches
        // none of rows 1 to 4 and falls through to 5.
        int index = GetLevelDataById(id).Index - 1;
        for (int rowNumber = 1; rowNumber < 5; rowNumber++)
        {
            int indexOfLastLevelOfRow = GetLevelIndexOfRow(rowNumber + 1);
            int indexOfFirstLevelOfRow = GetLevelIndexOfRow(rowNumber);

            if (indexOfFirstLevelOfRow <= index && index < indexOfLastLevelOfRow)
            {
                return rowNumber;
            }
        }

        return 5;
    }

    public LevelData CurrentLevel()
    {
        return currentLevel;
    }

    public void SetCurrentLevel(int id)
    {
        SetCurrentLevelByConfig(levelConfigs[id]);
    }

    public int LastPlayedLevel()
    {
        return lastPlayedLevel;
    }

    public void SetLastPlayedLevel(int id)
    {
        lastPlayedLevel = id;
    }

    public int MaxPlayedLevel()
    {
        return maxPlayedLevel;
    }

    public void SetMaxPlayedLevel(int id)
    {
        maxPlayedLevel = id;
    }

    public void UpdateMaxPlayedLevel(int id)
    {
        if (id > maxPlayedLevel)
        {
            maxPlayedLevel = id;
        }
    }

    public LevelData MaxUnlockedLevelInChunk(int chunkId)
    {
        return GetChunkLevelsSortedByIndex(chunkId).FindLast(x => x.isUnlocked);
    }

    public int MaxWonLevel()
    {
        return levelData.Values.ToList().FindAll(x => !x.config.IsLuckyLevel() && !x.IsChallengeLevel && x.IsLevelWon()).FindMax(x => x.id)?.id ?? 0;
    }

    public void SetCurrentLevelByConfig(LevelConfig levelConfig)
    {
        int id = levelConfig.id;
        // Stores the shared LevelData, so the edits below show up through levelData and the chunk
        // lists too.
        currentLevel = GetLevelDataById(id);
        currentLevel.config = levelConfig;
        currentLevel.roundPlayed += 1;
        SetLastPlayedLevel(id);
        UpdateMaxPlayedLevel(id);
        // The callback fires only on the first play of a level; replays just raise the counter.
        if (currentLevel.roundPlayed == 1)
        {
            onCurrentLevelSet.Invoke(id);
        }
    }

    public LevelData GetLevelDataById(int id)
    {
        return levelData[id];
    }

    private LevelData GetNormalLevelDataByIndex(int index)
    {
        return GetChunkLevelsSortedByIndex(CurrentLevel().ChunkId).Find(x => x.Index == index);
    }

    private void UnlockLevel(int id)
    {
        GetLevelDataById(id).isUnlocked = true;
    }

    public void CurrentLevelWon()
    {
        if (CurrentLevel().IsChallengeLevel)
        {
            CurrentChallengeLevelFinished();
        }
        else
        {
            CurrentNormalLevelFinished();
        }

        // The counter goes up after the finish handling, which reads only stars, indexes and
        // unlock flags.
        CurrentLevel().roundWon += 1;
    }

    private void CurrentChallengeLevelFinished()
    {
        PyramidManager pyramidManager = ServiceLocator.Find<PyramidManager>();
        LevelData levelData = CurrentLevel();

        // The row only counts once every level in it has stars, so the current level's stars need
        // to be recorded before this runs.
        if (IsLastLevelOfItsRow(levelData.id))
        {
            int rowNumber = GetRowNumberOfLevel(levelData.id);

            // Skipping rows that are already finished keeps a replayed level from reporting the
            // same row again.
            if (!pyramidManager.IsRowOfPyramidFinished(levelData.config.pyramidId, rowNumber))
            {
                pyramidManager.CurrentPyramidRowPassed(rowNumber);

                if (IsLastLevelOfPyramid(levelData.id))
                {
                    pyramidManager.PyramidPassed();
                }
            }
        }
    }

    private bool IsLastLevelOfItsRow(int levelId)
    {
        bool isLastLevelOfItsRow = true;
        LevelData levelData = GetLevelDataById(levelId);
        int rowNumber = GetRowNumberOfLevel(levelId);
        // Row 5 holds only the top level, so it counts as complete without checking.
        if (rowNumber != 5)
        {
            List<LevelData> rowLevels = GetRowLevelsOfPyramid(levelData.config.pyramidId, rowNumber);
            for (int i = 0; i < rowLevels.Count; i++)
            {
                if (rowLevels[i].maxStar == 0)
                {
                    isLastLevelOfItsRow = false;
                }
            }
        }

        return isLastLevelOfItsRow;
    }

    private bool IsLastLevelOfPyramid(int levelId)
    {
        // Index 15 is the single level in row 5, the top of the pyramid.
        if (GetLevelDataById(levelId).Index == 15)
        {
            return true;
        }

        return false;
    }

    public LevelData FirstUnfinishedLevelInPyramid(int pyramidId)
    {
        List<LevelData> unfinishedLevels = GetPyramidLevels(pyramidId).FindAll(x => x.isUnlocked && x.maxStar == 0);
        if (unfinishedLevels.Count == 0)
        {
            return null;
        }

        // Of the unlocked pyramid levels with no stars yet, the lowest Index wins.
        return unfinishedLevels.FindMin(x => x.Index);
    }

    private void CurrentNormalLevelFinished()
    {
        LevelData currentLevel = CurrentLevel();
        if (IsLastLevelOfChunk(currentLevel))
        {
            // At the end of a chunk NextNormalLevel would return null, so control passes to
            // ChunkManager and no unlock is tried.
            ServiceLocator.Find<ChunkManager>().ChunkPassed();
        }
        else
        {
            UnlockNextNormalLevel();
        }

        if (currentLevel.config.IsLuckyLevel())
        {
            // Lucky levels have no stars of their own to earn, so winning one records a single
            // star.
            SetLevelStar(currentLevel.id, 1);
        }
    }

    public bool IsLastLevelOfChunk(LevelData data)
    {
        // Example: a chunk of 10 levels ends at Index 10.
        return data.Index == GetChunkLevelsSortedByIndex(data.ChunkId).Count;
    }

    private void UnlockNextNormalLevel()
    {
        UnlockLevel(NextNormalLevel().id);
    }

    public LevelData TryGetNextNormalLevel()
    {
        LevelData nextNormalLevelData = NextNormalLevel();
        if (nextNormalLevelData == null)
        {
            return null;
        }

        if (nextNormalLevelData.config.IsLuckyLevel())
        {
            // Skips one lucky level; the level after it can be null at the end of the chunk.
            return NormalLevelAfter(nextNormalLevelData);
        }

        return nextNormalLevelData;
    }

    public LevelData NextNormalLevel()
    {
        // Searches only the current level's chunk, so the result is null after the chunk's last
        // level.
        return GetNormalLevelDataByIndex(CurrentLevel().Index + 1);
    }

    private LevelData NormalLevelAfter(LevelData levelData)
    {
        return GetNormalLevelDataByIndex(levelData.Index + 1);
    }

    public void SetLevelStar(int id, int earnedStar)
    {
        LevelData levelData = GetLevelDataById(id);
        // star is always overwritten while maxStar only rises: earning 1 with maxStar 3 gives star
        // 1 and keeps maxStar 3.
        levelData.star = earnedStar;
        if (earnedStar > levelData.maxStar)
        {
            levelData.maxStar = earnedStar;
        }
    }

    public void SetLevelStar(LevelData data, int earnedStar)
    {
        data.star = earnedStar;
        if (earnedStar > data.maxStar)
        {
            data.maxStar = earnedStar;
        }
    }

    public int EntryValueCurrentLevel()
    {
        return EntryValueOfLevel(CurrentLevel().id);
    }

    private int EntryValueOfLevel(int id)
    {
        LevelConfig levelConfig = GetLevelDataById(id).config;
        // The chunk's entry price is rounded down, so 12.7 gives 12.
        return Mathf.FloorToInt(ServiceLocator.Find<ChunkManager>().GetChunkDataById(levelConfig.chunkId).config.levelEntryPrice);
    }

    public List<LevelData> GetAllLevelData()
    {
        return levelData.Values.ToList();
    }

    public List<LevelData> GetAllLevelDataSortedByChunkAndLevelIndex()
    {
        List<LevelData> levelDataList = new List<LevelData>(levelData.Count);
        List<ChunkConfig> chunkConfigs = ServiceLocator.Find<ChunkManager>().GetAllConfigs();

        chunkConfigs.Sort((x, y) => x.chunkIndex - y.chunkIndex);
        foreach (ChunkConfig chunkConfig in chunkConfigs)
        {
            // The chunk lists hold only normal levels, so challenge levels are left out of the
            // result.
            levelDataList.AddRange(GetChunkLevelsSortedByIndex(chunkConfig.id));
        }

        return levelDataList;
    }

    public void ClearData()
    {
        // levelData and the sorted chunk lists are reset while levelConfigs stay, so InitData and
        // InitializeChunkLevelsSortedByIndex have to be called again before use.
        levelData = new Dictionary<int, LevelData>();
        chunkLevelsSortedByIndex.Clear();
    }


    public bool IsNextLevelAvailableLuckyWheel()
    {
        LevelData nextLevelData = NextNormalLevel();
        if (nextLevelData == null)
        {
            return false;
        }

        // True only for a lucky level that is unlocked and has not yet been given its star.
        return nextLevelData.config.IsLuckyLevel() && nextLevelData.isUnlocked && nextLevelData.maxStar == 0;
    }

    public void LockOldLuckyWheels()
    {
        List<LevelData> allLuckyWheelLevels = GetAllLevelData().FindAll(x => x.config.IsLuckyLevel());
        ChunkManager.ChunkData maxChunk = ServiceLocator.Find<ChunkManager>().MaxUnlockedChunk();
        LevelData maxLevel = MaxUnlockedLevelInChunk(maxChunk.id);
        for (int i = 0; i < allLuckyWheelLevels.Count; i++)
        {
            LevelData luckyWheel = allLuckyWheelLevels[i];
            // Chunks are compared by id, so ids must rise in play order for the earlier-chunk test
            // to hold.
            if (luckyWheel.ChunkId < maxChunk.id)
            {
                LockLuckyWheelLevel(luckyWheel.id);
            }
            else if (luckyWheel.ChunkId == maxChunk.id && luckyWheel.Index < maxLevel.Index)
            {
                LockLuckyWheelLevel(luckyWheel.id);
            }
        }
    }

    private void LockLuckyWheelLevel(int levelId)
    {
        LevelData luckyWheelLevelData = GetLevelDataById(levelId);
        // Marking the level unlocked and giving it one star makes IsLevelWon return true, so it
        // counts as done.
        luckyWheelLevelData.isUnlocked = true;
        SetLevelStar(luckyWheelLevelData, 1);
    }

    public bool IsChallengeAvailabilityLevelFinished()
    {
        // Reads the lowest-index level of the chunk at index 2 and checks whether it has any
        // stars.
        return GetChunkLevelsSortedByIndex(ServiceLocator.Find<ChunkManager>().GetChunkDataByIndex(2).id).First().maxStar > 0;
    }

    public int StarInventory()
    {
        // Uses maxStar, so replaying a level for fewer stars never lowers the total.
        return levelData.Values.Sum(level => level.maxStar);
    }

    /// <summary>
    /// A mutable progress record shared by reference across the manager; config is set after
    /// construction, so the Index, ChunkId and challenge properties need it assigned before use.
    /// </summary>
    public class LevelData
    {
        public int id;
        public LevelConfig config;
        public int star;
        public int maxStar;
        public bool isUnlocked;
        public int roundPlayed;
        public int roundWon;


        public LevelData(int id, int star, int maxStar, bool isUnlocked, int roundPlayed, int roundWon)
        {
            this.id = id;
            this.star = star;
            this.maxStar = maxStar;
            this.isUnlocked = isUnlocked;
            this.roundPlayed = roundPlayed;
            this.roundWon = roundWon;
        }

        public int Index
        {
            get
            {
                return config.levelIndex;
            }
        }

        public int ChunkId
        {
            get
            {
                return config.chunkId;
            }
        }

        public bool IsChallengeLevel
        {
            get
            {
                return config.isChallengeLevel;
            }
        }

        public bool IsLuckyWheel
        {
            get
            {
                return config.IsLuckyLevel();
            }
        }

        public bool IsLevelWon()
        {
            return isUnlocked && maxStar > 0;
        }
    }
}
