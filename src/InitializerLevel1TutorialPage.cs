using Norbevex.Foundation.Base;

/// <summary>
/// Initialize the game with necessary game info.
/// </summary>
public class InitializerLevel1TutorialPage : TutorialPage, EventListener
{
    public LevelConfig levelConfig;

    public override void UpdateUI()
    {
    }

    /// <summary>
    /// Registers before setting the level so that LevelFinishedLoadingGameEvent is not missed;
    /// wild card, end game and undo are all off for this first level.
    /// </summary>
    protected override void InternalStartPage()
    {
        ServiceLocator.Find<EventManager>().Register(this);
        ServiceLocator.Find<ChunkManager>().SetCurrentChunk(levelConfig.chunkId);
        ServiceLocator.Find<LevelManager>().SetCurrentLevelByConfig(levelConfig);
        ServiceLocator.Find<BlackboardManager>()
            .Add(new GameSettings(isWildCardAvailable: false, isEndGameAvailable: false, isStreakAvailable: true, isUndoAvailable: false, isDeckAvailable: false,
                isHudStarAvailable: false, starNumber: 3));
    }

    /// <summary>
    /// Waits for the level to finish loading before advancing, and unregisters so the page advances
    /// only once.
    /// </summary>
    public void OnEvent(GameEvent evt, object sender)
    {
        if (evt is LevelFinishedLoadingGameEvent)
        {
            ServiceLocator.Find<EventManager>().UnRegister(this);
            suite.GoToNextPage();
        }
    }
}
