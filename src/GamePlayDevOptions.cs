/*
 * Holds developer menu actions that change game state on the spot, grouped by their DevOption
 * attributes. The card-face options assign a split-testing cohort through
 * UserCohortAssignmentManager, then restart the current game if one is running. The gameplay
 * options add coins and set unlock flags on chunks and their levels, and redraw the map when a
 * MapSagaPresenter is present. The test options open the lucky wheel popup, or set a chunk's flags
 * and then set up the scene's DialoguePresenter.
 */
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.SplitTesting;
using Match3.Development.Base;
using UnityEngine;

public class GamePlayDevOptions : DevelopmentOptionsDefinition
{
    [DevOption("CardFaces", "Colored Pictures")]
    public static void ColoredPicturesCard()
    {
        SetCohort(1);
        TryRestartGame();
    }

    [DevOption("CardFaces", "Flat Pictures")]
    public static void FlatPicturesCard()
    {
        SetCohort(2);
        TryRestartGame();
    }

    [DevOption("CardFaces", "Key")]
    public static void KeyCard()
    {
        SetCohort(3);
        TryRestartGame();
    }

    [DevOption("CardFaces", "Original")]
    public static void OriginalCard()
    {
        SetCohort(4);
        TryRestartGame();
    }
    
    /// <summary>
    /// Cohort ids 1 to 4 belong to the four card-face options above. ManageUserCohort runs right
    /// after the id is set, with an empty completion callback, so nothing waits on its result.
    /// </summary>
    private static void SetCohort(int cohortId)
    {
        ServiceLocator.Find<UserCohortAssignmentManager>().SetAssignedCohortId(cohortId);
        ServiceLocator.Find<UserCohortAssignmentManager>().ManageUserCohort(() => {});
    }

    private static void TryRestartGame()
    {
        // Has is checked first so the option still works when no GameController is registered. In
        // that case only the cohort changes.
        if (ServiceLocator.Has<GameController>())
            ServiceLocator.Find<GameController>().gamePresenter.Retry(false);
    }

    [DevOption("Gameplay", "Coin")]
    public static void AddCoin(int amount)
    {
        ServiceLocator.Find<ConsumableInventory>().Add(new ConsumableCoin(), amount);
    }

    [DevOption("Gameplay", "Unlock Chunk")]
    public static void UnlockChunk(int id)
    {
        // Unlocks the chunk itself, then calls UnlockLevel for each of its levels. For a chunk
        // with five levels, all five get isUnlocked set.
        ServiceLocator.Find<ChunkManager>().GetChunkDataById(id).isUnlocked = true;
        var chunkLevels = ServiceLocator.Find<LevelManager>().GetChunkLevelsSortedByIndex(id);
        for (int i = 0; i < chunkLevels.Count; i++)
        {
            UnlockLevel(chunkLevels[i].id);
        }
        
        TryRestartMap();
    }

    [DevOption("Gameplay", "Lock Chunk")]
    public static void LockChunk(int id)
    {
        // Locking clears all four progress flags of the chunk, not only isUnlocked, and then locks
        // each of its levels through LockLevel.
        var chunkData = ServiceLocator.Find<ChunkManager>().GetChunkDataById(id);
        chunkData.isUnlocked = false;
        chunkData.isOpened = false;
        chunkData.isFinished = false;
        chunkData.isPassed = false;
        
        var chunkLevels = ServiceLocator.Find<LevelManager>().GetChunkLevelsSortedByIndex(id);
        for (int i = 0; i < chunkLevels.Count; i++)
        {
            LockLevel(chunkLevels[i].id);
        }
        
        TryRestartMap();
    }

    static void TryRestartMap()
    {
        // With a MapSagaPresenter in the loaded scene, Start is called directly to redraw the map
        // from the changed flags; elsewhere the next map load draws them.
        UnityEngine.Object.FindObjectOfType<MapSagaPresenter>()?.Start();
    }

    [DevOption("Gameplay", "Unlock Level")]
    public static void UnlockLevel(int id)
    {
        ServiceLocator.Find<LevelManager>().GetLevelDataById(id).isUnlocked = true;
    }

    [DevOption("Gameplay", "Lock Level")]
    public static void LockLevel(int id)
    {
        ServiceLocator.Find<LevelManager>().GetLevelDataById(id).isUnlocked = false;
    }

    [DevOption("Feature Test", "Lucky Wheel")]
    public static void ShowLuckyWheel()
    {
        // The popup opens with empty callbacks, so closing it triggers nothing further.
        ServiceLocator.Find<SeganX.UIManager>().OpenPopup<Popup_LuckyWheel>().Setup(-1, () => { }, () => { });
    }
    
    [DevOption("Map Test", "Prologue")]
    public static void ShowPrologue(int id)
    {
        // The chunk becomes the current one and is set unlocked but not opened, passed or
        // finished. The first DialoguePresenter found in the scene is set up after that, for the
        // Prologue option.
        ServiceLocator.Find<ChunkManager>().SetCurrentChunk(id);
        var data = ServiceLocator.Find<ChunkManager>().CurrentChunk();
        data.isUnlocked = true;
        data.isOpened = data.isPassed = data.isFinished = false;
        UnityEngine.Object.FindObjectOfType<DialoguePresenter>().Setup(()=>{}, ()=>{});
    }
    
    [DevOption("Map Test", "Epilogue")]
    public static void ShowEpilogue(int id)
    {
        ServiceLocator.Find<ChunkManager>().SetCurrentChunk(id);
        var data = ServiceLocator.Find<ChunkManager>().CurrentChunk();
        // Same steps as ShowPrologue, but the chunk is also marked opened and passed, and only
        // isFinished stays false, for the Epilogue option.
        data.isUnlocked = data.isOpened = data.isPassed = true;
        data.isFinished = false;
        UnityEngine.Object.FindObjectOfType<DialoguePresenter>().Setup(()=>{}, ()=>{});
    }
}
