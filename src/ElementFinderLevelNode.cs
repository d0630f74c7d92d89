/*
 * Turns a chunk index and a level index into a level-node icon: the chunk index gives a chunk id,
 * that chunk's levels are searched for Index equal to levelIndex, and that level's id is matched
 * against the icons in the scene.
 */
using System.Linq;
using Norbevex.Foundation.Base;
using DalreTor.HexaWord.Presentation.UserIntruction;

public class ElementFinderLevelNode : ElementFinder
{
    public int chunkIndex;
    public int levelIndex;

    public override UnityEngine.GameObject Find()
    {
        LevelNodeIcon[] levelNodeIcons = FindObjectsOfType<LevelNodeIcon>();
        ChunkManager.ChunkData chunkData = ServiceLocator.Find<ChunkManager>().GetChunkDataByIndex(chunkIndex);
        var levelDataInChunk = ServiceLocator.Find<LevelManager>().GetChunkLevelsSortedByIndex(chunkData.id);
        int levelId = levelDataInChunk.Find(x => x.Index == levelIndex).id;
        // FirstOrDefault together with ?. returns null instead of throwing when no icon in the
        // scene has that level id.
        return levelNodeIcons.FirstOrDefault(x => x.levelId == levelId)?.gameObject;
    }
}
