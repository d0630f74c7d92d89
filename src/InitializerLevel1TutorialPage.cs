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
    /// hint, retry and undo are all off for this first level.
    /// </summary>
    protected override void InternalStartPage()
    {
        ServiceLocator.Find<EventManager>().Register(this);
        ServiceLocator.Find<ChunkManager>().SetCurrentChunk(levelConfig.chunkId);
        ServiceLocator.Find<LevelManager>().SetCurrentLevelByConfig(levelConfig);
        ServiceLocator.Find<BlackboardManager>()
            .Add(new GameSettings(isHintAllowed: false, isRetryAllowed: false, isEntryInLessThanThreeConsecutiveContinuesAllowed: true, isUndoAllowed: false, goToUndoModeByDefault: false,
                isHintAllowedAlways: false, indexOfCardToShowSuggestably: 3));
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
