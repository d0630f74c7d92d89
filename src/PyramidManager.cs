/*
 * Tracks progress for each pyramid: unlocked, opened, passed and finished flags, plus five rows
 * with the same flags, all built from configs keyed by id. The expected order is InitConfigs, then
 * InitData to create fresh state and the index-ordered id list, then optional UpdatePyramidData
 * calls to restore saved state, then Init. Init unlocks pyramids whose chunk is finished and any
 * row whose previous row is finished. Unlocking a row forwards to the level manager, and unlocking
 * a pyramid raises a chunk unlock event. The pyramid chosen by SetCurrentPyramid is the one the
 * row and pyramid progress methods act on.
 */
using System.Collections.Generic;
using System.Linq;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Configuration;
using UnityEngine;

public class PyramidManager : Service
{
    /// <summary>
    /// This holds the object that was current when SetCurrentPyramid ran. UpdatePyramidData later
    /// stores a new object under the same id, so this field keeps the earlier one until
    /// SetCurrentPyramid is called again.
    /// </summary>
    private PyramidData currentPyramid;

    private readonly Dictionary<int, PyramidConfig> pyramidConfigs = new Dictionary<int, PyramidConfig>();
    private Dictionary<int, PyramidData> pyramidData = new Dictionary<int, PyramidData>();
    private int lastPlayedPyramid;
    private int maxPlayedPyramid;
    /// <summary>
    /// Pyramid ids sorted by config index, read 1-based. Position 0 holds the pyramid with the
    /// smallest index.
    /// </summary>
    private List<int> pyramidDataByIndex = new List<int>();

    public PyramidManager()
    {
        ServiceLocator.Find<ConfigurationManager>().Configure(this);
    }

    public void InitConfigs(List<PyramidConfig> configs)
    {
        for (int i = 0, count = configs.Count; i < count; i++)
        {
            PyramidConfig config = configs[i];
            // When two configs share an id, the first one kept wins and later ones are ignored.
            if (!pyramidConfigs.ContainsKey(config.id))
            {
                pyramidConfigs.Add(config.id, config);
            }
        }
    }

    public void InitData()
    {
        List<PyramidConfig> configs = pyramidConfigs.Values.ToList();
        for (int i = 0, count = configs.Count; i < count; i++)
        {
            PyramidConfig config = configs[i];
            // Each pyramid gets its own fresh row list, so rows are never shared between pyramids.
            // Calling InitData twice throws, because Add rejects an existing id.
            var data = new PyramidData(config.id, false, false, false, false, GetDefaultRowDataForPyramid())
            {
                config = config
            };
            pyramidData.Add(config.id, data);
        }

        var pyramids = pyramidData.Values.ToList();
        // Sorts in ascending config index order. For example, indexes 3, 1, 2 give ids ordered as
        // index 1, 2, 3.
        pyramids.Sort((x, y) => x.Index - y.Index);
        pyramidDataByIndex = pyramids.Select(x => x.id).ToList();
    }

    private List<PyramidData.RowData> GetDefaultRowDataForPyramid()
    {
        // Rows are numbered 1 to 5, matching the 1-based row arguments used everywhere else.
        var result = new List<PyramidData.RowData>(5);
        for (int i = 0; i < 5; i++)
        {
            result.Add(new PyramidData.RowData(i + 1));
        }

        return result;
    }

    public void UpdatePyramidData(int id, bool isUnlocked, bool isOpened, bool isPassed, bool isFinished,
        List<PyramidData.RowData> rowData)
    {
        // The config is carried over from the existing entry, so the id must already exist from
        // InitData or a KeyNotFoundException is thrown. The row list passed in is stored as given.
        var pyramid = new PyramidData(id, isUnlocked, isOpened, isPassed, isFinished, rowData)
        {
            config = pyramidData[id].config
        };
        pyramidData[id] = pyramid;
    }

    public void Init()
    {
        // Pyramids are unlocked first so that the row pass also reaches pyramids unlocked in this
        // step.
        TryUnlockPyramidsOfFinishedChunks();
        TryUnlockRowsOfUnlockedPyramids();
    }

    private void TryUnlockPyramidsOfFinishedChunks()
    {
        var chunkData = ServiceLocator.Find<ChunkManager>().GetAllData();
        foreach (var chunk in chunkData)
        {
            // Every finished chunk must have a pyramid with that chunk id; otherwise the lookup
            // yields null and reading isUnlocked throws.
            if (chunk.isFinished && !GetPyramidDataByChunkId(chunk.id).isUnlocked)
            {
                UnlockPyramidOfChunk(chunk.id);
            }
        }
    }

    private void TryUnlockRowsOfUnlockedPyramids()
    {
        var pyramids = GetAllData();
        foreach (var pyramid in pyramids)
        {
            if (pyramid.isUnlocked)
            {
                if (!pyramid.rowData[0].isUnlocked)
                {
                    UnlockRowOfPyramid(pyramid.id, 1);
                }

                // Each row is unlocked when the row before it is finished. For example, if rows 1
                // and 2 are finished, rows 2 and 3 become unlocked and rows 4 and 5 stay locked.
                // Unlocking never sets isFinished, so one left-to-right pass is enough.
                for (int i = 1, count = pyramid.rowData.Count; i < count; i++)
                {
                    if (pyramid.rowData[i - 1].isFinished && !pyramid.rowData[i].isUnlocked)
                    {
                        UnlockRowOfPyramid(pyramid.id, i + 1);
                    }
                }
            }
        }
    }

    public PyramidData CurrentPyramid()
    {
        return currentPyramid;
    }

    public void SetCurrentPyramid(int id)
    {
        currentPyramid = GetPyramidDataById(id);
        // Last played always follows the new id, while max played only grows.
        SetLastPlayedPyramid(id);
        UpdateMaxPlayedPyramid(id);
    }

    public int LastPlayedPyramid()
    {
        return lastPlayedPyramid;
    }

    public void SetLastPlayedPyramid(int id)
    {
        lastPlayedPyramid = id;
    }

    public int MaxPlayedPyramid()
    {
        return maxPlayedPyramid;
    }

    public void SetMaxPlayerPyramid(int id)
    {
        // Unlike UpdateMaxPlayedPyramid, this overwrites without comparing, so it can lower the
        // value.
        maxPlayedPyramid = id;
    }

    private void UpdateMaxPlayedPyramid(int id)
    {
        // For example, with max 3, selecting pyramid 2 leaves it at 3 and selecting pyramid 5
        // raises it to 5.
        if (id > maxPlayedPyramid)
        {
            maxPlayedPyramid = id;
        }
    }

    public PyramidData FirstUnfinishedPyramid()
    {
        // An unlocked pyramid counts as unfinished unless it is both finished and passed. When
        // none qualify, the pyramid at index position 1 is returned, which is null if there are no
        // pyramids.
        List<PyramidData> unfinishedPyramids = pyramidData.Values.ToList()
            .FindAll(x => x.isUnlocked && (!x.isFinished || !x.isPassed));
        if (unfinishedPyramids.Count == 0)
        {
            return GetPyramidDataByIndex(1);
        }

        return unfinishedPyramids.FindMin(x => x.Index);
    }

    public PyramidData LastUnlockedPyramid()
    {
        return pyramidData.Values.ToList().FindAll(x => x.isUnlocked).FindMax(x => x.Index);
    }

    public PyramidData GetPyramidDataById(int id)
    {
        return pyramidData[id];
    }

    public PyramidData GetPyramidDataByIndex(int index)
    {
        // Positions are 1-based. With 4 pyramids, position 4 reads entry 3 and position 5 returns
        // null, while 0 or a negative value throws ArgumentOutOfRangeException.
        if (index > pyramidDataByIndex.Count)
        {
            return null;
        }

        return GetPyramidDataById(pyramidDataByIndex[index - 1]);
    }

    private PyramidData GetPyramidDataByChunkId(int id)
    {
        // A linear scan that returns the first pyramid whose config has this chunk id, or null if
        // none does.
        return pyramidData.Values.ToList().Find(x => x.ChunkId == id);
    }

    public void UnlockPyramidOfChunk(int chunkId)
    {
        UnlockPyramid(GetPyramidDataByChunkId(chunkId).id);
    }

    private void UnlockPyramid(int id)
    {
        GetPyramidDataById(id).isUnlocked = true;
        UnlockFirstRowOfPyramid(id);
        // The event is raised after the flags change, so listeners that query this manager see the
        // pyramid as unlocked.
        ServiceLocator.Find<EventManager>().Propagate(new ChunkUnlockEvent("challenge", id, 45), this);
    }

    private void UnlockFirstRowOfPyramid(int pyramidId)
    {
        UnlockRowOfPyramid(pyramidId, 1);
    }

    private void UnlockRowOfPyramid(int pyramidId, int index)
    {
        // Rows above 5 are ignored. For example, finishing row 5 asks for row 6, and 6 - 1 = 5 > 4
        // returns early. An index of 0 or less still throws.
        if (index - 1 > 4)
        {
            return;
        }

        GetPyramidDataById(pyramidId).rowData[index - 1].isUnlocked = true;
        // Unlocking a row also unlocks that row's levels through the level manager.
        ServiceLocator.Find<LevelManager>().UnlockRowLevelsOfPyramid(pyramidId, index);
    }

    public void CurrentLevelsRowOpened()
    {
        LevelManager levelManager = ServiceLocator.Find<LevelManager>();
        // The level manager gives a 1-based row number, and a current pyramid must already be set.
        int index = levelManager.GetRowNumberOfLevel(levelManager.CurrentLevel().id);
        CurrentPyramid().rowData[index - 1].isOpened = true;
    }

    public void CurrentPyramidRowPassed(int index)
    {
        CurrentPyramid().rowData[index - 1].isPassed = true;
        // A RowPassed entry with the pyramid id and row number is also posted to the blackboard.
        ServiceLocator.Find<BlackboardManager>().Add(new RowPassed(CurrentPyramid().id, index));
    }

    public void CurrentPyramidRowFinished(int index)
    {
        CurrentPyramid().rowData[index - 1].isFinished = true;
        // Finishing a row unlocks the next one; for row 5 the next unlock is ignored.
        UnlockRowOfPyramid(CurrentPyramid().id, index + 1);
    }

    public bool IsRowOfPyramidFinished(int pyramidId, int rowIndex)
    {
        return GetPyramidDataById(pyramidId).rowData[rowIndex - 1].isFinished;
    }

    public void PyramidPassed()
    {
        PassPyramid(CurrentPyramid().id);
        ServiceLocator.Find<BlackboardManager>().Add(new PyramidPassed(CurrentPyramid().id));
    }

    private void PassPyramid(int id)
    {
        GetPyramidDataById(id).isPassed = true;
    }

    public void PyramidFinished()
    {
        FinishPyramid(CurrentPyramid().id);
    }

    private void FinishPyramid(int pyramidId)
    {
        GetPyramidDataById(pyramidId).isFinished = true;
    }

    public ChunkManager.ChunkData CorrespondingChunkOfPyramid(int pyramidId)
    {
        return ServiceLocator.Find<ChunkManager>().GetChunkDataById(GetPyramidDataById(pyramidId).ChunkId);
    }

    public float GetRowModifierOfLevel(int levelId)
    {
        LevelManager levelManager = ServiceLocator.Find<LevelManager>();
        LevelManager.LevelData data = levelManager.GetLevelDataById(levelId);
        int row = levelManager.GetRowNumberOfLevel(levelId);
        // The modifier comes from the pyramid named in the level's config, not from the current
        // pyramid.
        return GetRowModifierOfPyramid(data.config.pyramidId, row);
    }

    public float GetRowModifierOfPyramid(int pyramidId, int row)
    {
        PyramidConfig config = GetPyramidDataById(pyramidId).Config;
        // Row 1 and any row outside 1 to 5 give 1. For example, row 3 returns config.row3Modifier.
        return row switch
        {
            1 => 1,
            2 => config.row2Modifier,
            3 => config.row3Modifier,
            4 => config.row4Modifier,
            5 => config.row5Modifier,
            _ => 1
        };
    }

    public int NumberOfPyramids()
    {
        return pyramidData.Count;
    }

    public List<PyramidData> GetAllData()
    {
        return pyramidData.Values.ToList();
    }

    public void ClearData()
    {
        // Only per-pyramid state is replaced. The configs, the index list and the current pyramid
        // remain, so id lookups throw until InitData runs again.
        pyramidData = new Dictionary<int, PyramidData>();
    }

    public class PyramidData
    {
        public int id;
        public PyramidConfig config;
        public bool isUnlocked;
        public bool isOpened;
        public bool isPassed;
        public bool isFinished;
        /// <summary>
        /// The constructor replaces this default with the list it is given, stored by reference.
        /// </summary>
        public List<RowData> rowData = new List<RowData>(5);

        public PyramidData(int id, bool isUnlocked, bool isOpened, bool isPassed, bool isFinished,
            List<RowData> rowData)
        {
            this.id = id;
            this.isUnlocked = isUnlocked;
            this.isOpened = isOpened;
            this.isPassed = isPassed;
            this.isFinished = isFinished;
            this.rowData = rowData;
        }

        /// <summary>
        /// These properties read the config, which the constructor does not set, so config must be
        /// assigned, as both creation paths here do, before they are used.
        /// </summary>
        public int Index => config.index;
        public int ChunkId => config.chunkId;
        public PyramidConfig Config => config;

        /// <summary>
        /// Row flags for one row of a pyramid; index is 1-based, and every flag starts false.
        /// </summary>
        [System.Serializable]
        public class RowData
        {
            public int index;
            public bool isUnlocked;
            public bool isOpened;
            public bool isPassed;
            public bool isFinished;

            public RowData(int index)
            {
                this.index = index;
                isUnlocked = false;
                isOpened = false;
                isPassed = false;
                isFinished = false;
            }
        }
    }
}
