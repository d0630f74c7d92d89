/*
 * Saves and restores chunk progress under the name ChunkManager given to the base loader. On load,
 * the manager's data is set up by InitData, then each saved chunk's four flags are written back by
 * id, followed by the last and highest played chunk. On save, the flags of every chunk the manager
 * returns are copied into a fresh Data together with those two chunk numbers.
 */
using System;
using System.Collections.Generic;
using Norbevex.Foundation.Base.PersistentData;

/// <summary>
/// Init runs last because it reads the restored progress; on a first run it unlocks the first
/// chunk.
/// </summary>
public class ChunkManagerPersistentLoader : PlayerPrefsPersistentDataLoader<ChunkManagerPersistentLoader.Data>
{
    private readonly ChunkManager manager;

    public ChunkManagerPersistentLoader(ChunkManager chunkManager) : base("ChunkManager")
    {
        manager = chunkManager;
    }

    protected override void Load(Data data)
    {
        // With no saved data an empty Data is used, so the loop runs zero times, both chunk
        // numbers are 0, and Init still runs.
        data = data ?? new Data();
        // InitData comes before UpdateChunkData so the saved flags are applied to the data it sets
        // up.
        manager.InitData();
        foreach (var chunk in data.chunks)
        {
            manager.UpdateChunkData(chunk.id, chunk.isUnlocked, chunk.isOpened, chunk.isPassed, chunk.isFinished);
        }
        manager.SetLastPlayedChunk(data.lastPlayedChunk);
        manager.SetMaxPlayerChunk(data.maxPlayedChunk);
        manager.Init();
    }

    protected override Data DataToSave()
    {
        var data = new Data { lastPlayedChunk = manager.LastPlayedChunk(), maxPlayedChunk = manager.MaxPlayedChunk() };
        foreach (var chunk in manager.GetAllData())
        {
            data.chunks.Add(new Chunk
            {
                id = chunk.id,
                isUnlocked = chunk.isUnlocked,
                isOpened = chunk.isOpened,
                isPassed = chunk.isPassed,
                isFinished = chunk.isFinished
            });
        }
        return data;
    }

    [Serializable]
    public class Data
    {
        public List<Chunk> chunks = new List<Chunk>();
        public int lastPlayedChunk;
        public int maxPlayedChunk;
    }

    [Serializable]
    public class Chunk
    {
        public int id;
        public bool isUnlocked;
        public bool isOpened;
        public bool isPassed;
        public bool isFinished;
    }
}
