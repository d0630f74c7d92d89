/*
 * Tutorial page that sets the current chunk and level from levelConfig and posts GameSettings with
 * wild card and undo both enabled. It moves to the next page once the level reports that it has
 * finished loading.
 */
using Norbevex.Foundation.Base;

/// <summary>
/// Initialize the game with necessary game info.
/// </summary>
public class InitializerLevel3TutorialPage : TutorialPage, EventListener
{
    public LevelConfig levelConfig;

    public override void UpdateUI()
    {
    }

    protected override void InternalStartPage()
    {
        // Subscribing before the level is set means the load-finished event cannot fire before
        // this page is listening.
        ServiceLocator.Find<EventManager>().Register(this);
        ServiceLocator.Find<ChunkManager>().SetCurrentChunk(levelConfig.chunkId);
        ServiceLocator.Find<LevelManager>().SetCurrentLevelByConfig(levelConfig);
        // Compared with the level 2 initializer, the only change is that undo is now available.
        ServiceLocator.Find<BlackboardManager>()
            .Add(new GameSettings(isWildCardAvailable: true, isEndGameAvailable: false, isStreakAvailable: true, isUndoAvailable: true, isDeckAvailable: false,
                isHudStarAvailable: false, starNumber: 3));
    }

    public void OnEvent(GameEvent evt, object sender)
    {
        if (evt is LevelFinishedLoadingGameEvent)
        {
            // Unsubscribes before advancing, so a later load event cannot move the suite forward a
            // second time.
            ServiceLocator.Find<EventManager>().UnRegister(this);
            suite.GoToNextPage();
        }
    }
}
