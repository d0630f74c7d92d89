/*
 * Tracks campaign chunks: configs keyed by id, a mutable ChunkData per config, and the current,
 * last-played and highest-played chunk ids. Setup runs InitConfigs, then InitData to build default
 * data, then UpdateChunkData and the setters to overwrite flags and played ids, then Init, which
 * reads the max played id to unlock a starting chunk. During play SetCurrentChunk records
 * position, and ChunkFinished unlocks the next chunk, its pyramid and harvest, raises an event and
 * saves. Chunk order comes from each config's chunkIndex, not from ids, and each ChunkData loads
 * its house and character spine assets either synchronously or through a coroutine.
 */
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Base.PersistentData;
using Norbevex.Foundation.Unity;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChunkManager : Service
{
    private Dictionary<int, ChunkConfig> chunkConfigs = new Dictionary<int, ChunkConfig>();
    private Dictionary<int, ChunkData> chunkData = new Dictionary<int, ChunkData>();
    private ChunkData currentChunk;
    private int lastPlayedChunk;
    private int maxPlayedChunk;

    public ChunkManager()
    {
        ServiceLocator.Find<ConfigurationManager>().Configure<ChunkManager>(this);
    }

    public void InitConfigs(ICollection<ChunkConfig> configs)
    {
        foreach (ChunkConfig config in configs)
        {
            // Duplicate ids are skipped, so the first config seen for an id wins.
            if (!chunkConfigs.ContainsKey(config.id)) chunkConfigs.Add(config.id, config);
        }
    }

    /// <summary>
    /// Must follow InitConfigs; every chunk starts fully locked with its config attached.
    /// Dictionary.Add throws on an id already present, so a second call needs ClearData first.
    /// </summary>
    public void InitData()
    {
        foreach (KeyValuePair<int, ChunkConfig> config in chunkConfigs)
        {
            chunkData.Add(config.Value.id, new ChunkData(config.Value.id, false, false, false, false));
            chunkData[config.Value.id].config = config.Value;
        }
    }

    /// <summary>
    /// Replaces the entry with a new instance that keeps only the config; spine assets loaded on
    /// the old instance are not carried over, and a currentChunk still pointing at it is not
    /// updated. Throws KeyNotFoundException for an id InitData did not create.
    /// </summary>
    public void UpdateChunkData(int id, bool isUnlocked, bool isOpened, bool isPassed, bool isFinished)
    {
        ChunkData data = new ChunkData(id, isUnlocked, isOpened, isPassed, isFinished);
        data.config = chunkData[id].config;

        chunkData[id] = data;
    }

    public void Init()
    {
        TryUnlockFirstChunk();
        ServiceLocator.Find<LevelManager>().LockOldLuckyWheels();
    }

    public ChunkData CurrentChunk()
    {
        return currentChunk;
    }

    /// <summary>
    /// The id must exist in the data; it also becomes the last played id and may raise the max.
    /// </summary>
    public void SetCurrentChunk(int id)
    {
        currentChunk = GetChunkDataById(id);
        SetLastPlayedChunk(id);
        UpdateMaxPlayedChunk(id);
    }

    public int LastPlayedChunk()
    {
        return lastPlayedChunk;
    }

    public void SetLastPlayedChunk(int id)
    {
        lastPlayedChunk = id;
    }

    public int MaxPlayedChunk()
    {
        return maxPlayedChunk;
    }

    public void SetMaxPlayerChunk(int id)
    {
        maxPlayedChunk = id;
    }

    /// <summary>
    /// Compares chunk ids, not chunk indices, so the max follows the largest id played.
    /// </summary>
    private void UpdateMaxPlayedChunk(int id)
    {
        if (id > maxPlayedChunk)
        {
            maxPlayedChunk = id;
        }
    }

    /// <summary>
    /// Sorts a copy by Index and takes the last unlocked entry, giving the highest-index unlocked
    /// chunk, or null when none is unlocked. For indices 1, 2, 3 with 1 and 2 unlocked, it returns
    /// the chunk at index 2.
    /// </summary>
    public ChunkData MaxUnlockedChunk()
    {
        List<ChunkData> chunkDataList = GetAllData();
        chunkDataList.Sort((x, y) => x.Index - y.Index);
        return chunkDataList.FindLast(x => x.isUnlocked);
    }

    public ChunkData GetChunkDataById(int id)
    {
        return chunkData[id];
    }

    public ChunkData GetChunkDataByIndex(int index)
    {
        // Linear search over all chunks; returns null when no chunk has that index, which
        // IsLastChunk and the next-chunk check in TryUnlockFirstChunk rely on.
        return chunkData.Values.ToList().Find(x => x.Index == index);
    }

    private void TryUnlockFirstChunk()
    {
        int maxPlayedChunkId = MaxPlayedChunk();

        // A max played id of zero means no chunk has been played, so the chunk at index 1 is
        // unlocked unless it already is.
        if (maxPlayedChunkId == 0)
        {
            ChunkData firstChunkData = GetChunkDataByIndex(1);
            if (!firstChunkData.isUnlocked) UnlockChunk(firstChunkData.id);
        }
        else
        {
            // Otherwise the chunk after the max played one by index is unlocked once that one is
            // finished; for a finished chunk at index 3, the chunk at index 4 is unlocked if it
            // exists.
            ChunkData maxPlayedChunkData = GetChunkDataById(maxPlayedChunkId);
            ChunkData maxPlayedChunkNextData = GetChunkDataByIndex(maxPlayedChunkData.Index + 1);
            if (maxPlayedChunkData.isFinished && maxPlayedChunkNextData != null)
            {
                UnlockChunk(maxPlayedChunkNextData.id);
            }
        }
    }

    /// <summary>
    /// Unlocking also unlocks the chunk's first level and announces the chunk with its total
    /// possible stars.
    /// </summary>
    private void UnlockChunk(int id)
    {
        GetChunkDataById(id).isUnlocked = true;
        UnlockFirstLevelOfChunk(id);
        ServiceLocator.Find<EventManager>().Propagate(new ChunkUnlockEvent("campaign", id, TotalStarsOfChunk(id)), this);
    }

    private void UnlockFirstLevelOfChunk(int id)
    {
        LevelManager levelManager = ServiceLocator.Find<LevelManager>();
        levelManager.UnlockFirstLevelOfChunk(id);
    }

    private void UnlockCorrespondingPyramid(int chunkId)
    {
        ServiceLocator.Find<PyramidManager>().UnlockPyramidOfChunk(chunkId);
    }

    private ChunkData NextChunk()
    {
        return GetChunkDataByIndex(CurrentChunk().Index + 1);
    }

    public void ChunkOpen(int id)
    {
        GetChunkDataById(id).isOpened = true;
    }

    public void ChunkPassed()
    {
        // Acts on the current chunk, so SetCurrentChunk must have run.
        PassChunk(CurrentChunk().id);
    }


    private void PassChunk(int id)
    {
        GetChunkDataById(id).isPassed = true;
    }

    /// <summary>
    /// The chunk after CurrentChunk, not after id, is unlocked, so the current chunk must be set;
    /// Save runs last, after all flag changes and the event.
    /// </summary>
    public void ChunkFinished(int id)
    {
        GetChunkDataById(id).isFinished = true;
        UnlockNextChunk();
        UnlockCorrespondingPyramid(id);
        ServiceLocator.Find<HarvestManager>().SetExternallyHarvestAvailable(true);
        ServiceLocator.Find<EventManager>().Propagate(new MapHouseFinishEvent(id), this);
        ServiceLocator.Find<PersistentDataManager>().Save();
    }

    private void UnlockNextChunk()
    {
        if (!IsLastChunk(CurrentChunk().id))
        {
            UnlockChunk(NextChunk().id);
        }
    }

    public bool IsFirstChunkFinished()
    {
        return GetChunkDataByIndex(1).isFinished;
    }

    /// <summary>
    /// A chunk is last when no chunk has the next index, so a gap in chunkIndex ends the chain
    /// early: with indices 1, 2, 4, chunk 2 counts as last.
    /// </summary>
    private bool IsLastChunk(int id)
    {
        ChunkData chunkData = GetChunkDataById(id);
        ChunkData nextChunkData = GetChunkDataByIndex(chunkData.Index + 1);
        return nextChunkData == null;
    }

    public List<int> CurrentChunkDrawPileRewardSequence()
    {
        return CurrentChunk().config.drawPileSequence;
    }

    public List<int> CurrentChunkTableauCreditRewardSequence()
    {
        return CurrentChunk().config.tableauCreditSequence;
    }

    public int NumberOfFinishedChunks()
    {
        return chunkData.Values.Count(x => x.isFinished);
    }

    public int EarnedStarsOfChunk(int chunkId)
    {
        // Sums maxStar over the chunk's levels, skipping lucky wheels.
        return ServiceLocator.Find<LevelManager>().GetChunkLevelsSortedByIndex(chunkId).FindAll(x => !x.IsLuckyWheel).Sum(x => x.maxStar);
    }

    public int TotalStarsOfChunk(int chunkId)
    {
        // Allows three stars per non-lucky-wheel level; six levels with one lucky wheel give 15.
        return ServiceLocator.Find<LevelManager>().GetChunkLevelsSortedByIndex(chunkId).Count(x => !x.IsLuckyWheel) * 3;
    }

    public List<ChunkConfig> GetAllConfigs()
    {
        return chunkConfigs.Values.ToList();
    }

    public List<ChunkData> GetAllData()
    {
        return chunkData.Values.ToList();
    }

    public void ClearData()
    {
        // Only the data is dropped; configs stay, so InitData can rebuild it.
        chunkData = new Dictionary<int, ChunkData>();
    }

    /// <summary>
    /// Per-chunk progress flags plus house and character spine assets loaded on demand from paths
    /// in config.
    /// </summary>
    public class ChunkData
    {
        public int id;
        public ChunkConfig config;
        public bool isUnlocked;
        public bool isOpened;
        public bool isPassed;
        public bool isFinished;

        public SkeletonDataAsset houseSkeletonDataAsset;
        public Material houseSkeletonMaterial;
        public SkeletonDataAsset characterSkeletonDataAsset;
        public Material characterSkeletonMaterial;

        private ResourceRequest houseSkeletonAsyncOperation;
        private ResourceRequest houseMaterialAsyncOperation;
        private ResourceRequest characterSkeletonAsyncOperation;
        private ResourceRequest characterMaterialAsyncOperation;

        private Action onFinishHouseLoad;
        private Action onFinishCharacterLoad;

        public void LoadHouseSpine()
        {
            // Returns early only when both assets are loaded; if either is missing, both are
            // loaded again.
            if (houseSkeletonDataAsset != null && houseSkeletonMaterial != null) return;

            houseSkeletonDataAsset = Resources.Load<SkeletonDataAsset>(config.houseSkeletonDataAssetPath);
            houseSkeletonMaterial = Resources.Load<Material>(config.houseMaterialPath);
        }

        /// <summary>
        /// When already loaded, onFinish runs at once within this call; otherwise it runs from a
        /// coroutine on UnityClock after both requests finish. A second call before then overwrites
        /// the stored callback, so both coroutines invoke the latest one.
        /// </summary>
        public void LoadHouseSpineAsync(Action onFinish)
        {
            if (houseSkeletonDataAsset != null && houseSkeletonMaterial != null)
            {
                onFinish();
                return;
            }
            
            onFinishHouseLoad = onFinish;
            
            houseSkeletonAsyncOperation = Resources.LoadAsync<SkeletonDataAsset>(config.houseSkeletonDataAssetPath);
            houseMaterialAsyncOperation = Resources.LoadAsync<Material>(config.houseMaterialPath);

            ServiceLocator.Find<UnityClock>().StartCoroutine(LoadHouseSpine(houseSkeletonAsyncOperation, houseMaterialAsyncOperation));
        }

        private IEnumerator LoadHouseSpine(ResourceRequest skeletonResourceRequest, ResourceRequest materialResourceRequest)
        {
            // Waits frame by frame until both requests are done; an asset that is missing or of
            // another type becomes null through the as cast.
            yield return new WaitUntil(() => skeletonResourceRequest.isDone && materialResourceRequest.isDone);
            houseSkeletonDataAsset = skeletonResourceRequest.asset as SkeletonDataAsset;
            houseSkeletonMaterial = materialResourceRequest.asset as Material;
            onFinishHouseLoad();
        }

        public void UnloadHouseSpine()
        {
            // Drops only the references; the next load call fetches the assets again.
            houseSkeletonDataAsset = null;
            houseSkeletonMaterial = null;
        }

        public void LoadCharacterSpine()
        {
            if (characterSkeletonDataAsset != null && characterSkeletonMaterial != null) return;

            characterSkeletonDataAsset = Resources.Load<SkeletonDataAsset>(config.characterSkeletonDataAssetPath);
            characterSkeletonMaterial = Resources.Load<Material>(config.characterMaterialPath);
        }

        public void LoadCharacterSpineAsync(Action onFinish)
        {
            if (characterSkeletonDataAsset != null && characterSkeletonMaterial != null)
            {
                onFinish();
                return;
            }
            
            onFinishCharacterLoad = onFinish;
            
            characterSkeletonAsyncOperation = Resources.LoadAsync<SkeletonDataAsset>(config.characterSkeletonDataAssetPath);
            characterMaterialAsyncOperation = Resources.LoadAsync<Material>(config.characterMaterialPath);

            ServiceLocator.Find<UnityClock>().StartCoroutine(LoadCharacterSpine(characterSkeletonAsyncOperation, characterMaterialAsyncOperation));
        }

        private IEnumerator LoadCharacterSpine(ResourceRequest skeletonResourceRequest, ResourceRequest materialResourceRequest)
        {
            yield return new WaitUntil(() => skeletonResourceRequest.isDone && materialResourceRequest.isDone);
            characterSkeletonDataAsset = skeletonResourceRequest.asset as SkeletonDataAsset;
            characterSkeletonMaterial = materialResourceRequest.asset as Material;
            onFinishCharacterLoad();
        }

        public void UnloadCharacterSpine()
        {
            characterSkeletonDataAsset = null;
            characterSkeletonMaterial = null;
        }

        public ChunkData(int id, bool isUnlocked, bool isOpened, bool isPassed, bool isFinished)
        {
            this.id = id;
            this.isUnlocked = isUnlocked;
            this.isOpened = isOpened;
            this.isPassed = isPassed;
            this.isFinished = isFinished;
        }

        /// <summary>
        /// Position in campaign order; reads config, which InitData sets.
        /// </summary>
        public int Index { get => config.chunkIndex; }
        /// <summary>
        /// Prologue is available from unlock until ChunkOpen; epilogue from pass until
        /// ChunkFinished.
        /// </summary>
        public bool IsPrologueAvailable { get => isUnlocked && !isOpened; }
        public bool IsEpilogueAvailable { get => isPassed && !isFinished; }
    }
}
