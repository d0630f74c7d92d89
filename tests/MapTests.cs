/*
 * Drives the game from boot to the saga map and into a level through the headless host, checking
 * scenes, labels, the coin count and logged message lines. Each test seeds stored service data
 * with Store or Boot, taps UI objects by their path, and advances time with Wait.
 * TapThroughLoading holds the rule every scene switch here relies on: Loading shows first, the
 * target scene one second later, and no fault is recorded.
 */
using System.IO;
using Host;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.SplitTesting;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static TestGame;

/// <summary>
/// Boot, the screen changes, the saga map, its HUD and starting a level, as a player reaches them.
/// </summary>
public class MapTests
{
    private readonly GameHost host = new GameHost();
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own new temporary folder
    /// and starts with no stored data unless it stores some.
    /// </summary>
    private readonly string dataFolder = Directory.CreateTempSubdirectory().FullName;

    /// <summary>
    /// A tap that changes the screen: the loading scene shows until the next scene has loaded.
    /// </summary>
    private void TapThroughLoading(string path, string nextScene)
    {
        // The scene is checked right after the tap with no wait, so the switch must reach Loading
        // at once. One second of host time must then be enough for the next scene to load and the
        // loading object to be gone.
        host.Tap(path);
        Assert.Equal("Loading", Scene());
        host.Wait(1);
        Assert.Equal(nextScene, Scene());
        Assert.Null(host.Find<LoadingScene>());
        AssertNoFault();
    }

    private LevelNodeIcon Node(int portion, int node)
    {
        // Portion and node are numbered as in the host's object paths, so Node(2, 1) is the first
        // node of the second map portion, which the map test expects to be labelled 9.
        return host.Find("MapPortion" + portion + "(Clone)/nodes/LevelNodeIcon#" + node).GetComponent<LevelNodeIcon>();
    }

    /// <summary>
    /// Level 1 of a new player: its house's story first, then the level popup.
    /// </summary>
    private void OpenFirstLevel()
    {
        // For a new player the first tap opens the house story; each one-second wait lets the
        // story, and then the level popup behind it, come up before the next step.
        host.Tap("MapPortion1(Clone)/nodes/LevelNodeIcon#1");
        host.Wait(1);
        host.Tap("SkipDialogues");
        host.Wait(1);
    }

    [Fact]
    public void TheSplashStaysThreeSecondsWhileTheChainRunsThenTheMapOpensOnTheStoredData()
    {
        // 300 coins are stored before boot, and the HUD label checked after the splash must show
        // them.
        Store(dataFolder, "ConsumableInventory", Inventory(300));
        host.Boot(dataFolder);

        // 2.8 seconds is still inside the splash, yet by then the boot chain has already assigned
        // the cohort and activated live ops. Another 0.5 seconds passes the three-second mark and
        // the map opens.
        host.Wait(2.8f);
        Assert.Equal("Splash", Scene());
        Assert.Equal(4, ServiceLocator.Find<UserCohortAssignmentManager>().AssignedCohortId());
        Assert.True(ServiceLocator.Find<LiveOpsManager>().IsActive());
        host.Wait(0.5f);
        Assert.Equal("MapSaga", Scene());
        Assert.Equal("300", Text("hud/coins/coinLabel"));

        // After a second Main is added, only one Main remains and the registered UIManager is
        // still the same instance.
        var uiManager = ServiceLocator.Find<SeganX.UIManager>();
        new GameObject("Main").AddComponent<Main>();
        Assert.Single(Object.FindObjectsOfType<Main>());
        Assert.Same(uiManager, ServiceLocator.Find<SeganX.UIManager>());
        AssertNoFault();
    }

    [Fact]
    public void PlaySpendsAFreeEntryAndTheLoadingSceneLeadsToTheGameAndBackToTheMap()
    {
        // Stores 300 coins and one level entry. The play below must spend the entry and leave the
        // coins at 300, even though the popup shows an entry price of 100.
        Boot(host, dataFolder, "ConsumableInventory", Inventory(300, 1));
        OpenFirstLevel();
        Assert.Equal("1", Text("levelIndexLable"));
        Assert.Equal("100", Text("levelEntryCoin"));
        Assert.Equal("1 رایگان", Text("noEntranceText"));

        TapThroughLoading("OnClickPlay", "Game");
        Assert.Equal(0, ServiceLocator.Find<ConsumableInventory>().GetStockNumber(new ConsumableLevelEntry()));
        Assert.Equal(300, Coins());
        Assert.Equal(1, ServiceLocator.Find<LevelManager>().CurrentLevel().id);

        // In the game scene the settings menu offers the way back to the map, which also goes
        // through Loading.
        host.Tap("menu/OnClickSettings");
        TapThroughLoading("OnClickBackToMapButton", "MapSaga");
    }

    [Fact]
    public void WithoutFreeEntriesPlayTakesTheEntryPriceAndWithTooFewCoinsOpensTheShopAndTakesNothing()
    {
        // 99 coins is one short of the first level's entry price of 100.
        Boot(host, dataFolder, "ConsumableInventory", Inventory(99));
        OpenFirstLevel();

        // The shop opens on top of the level popup, which stays open; nothing is spent and the
        // scene stays on the map.
        host.Tap("Popup_LevelStart(Clone)/OnClickPlay");
        Assert.True(IsOpen<Popup_Shop>());
        Assert.True(IsOpen<Popup_LevelStart>());
        Assert.Contains("[message] سکه کافی ندارید.", Headless.Lines);
        Assert.Equal(99, Coins());
        Assert.Equal("MapSaga", Scene());
        // Back closes only the topmost popup, the shop, and leaves the level popup open.
        host.Back();
        host.Wait(0.1f);
        Assert.False(IsOpen<Popup_Shop>());
        Assert.True(IsOpen<Popup_LevelStart>());

        // One more coin makes exactly 100, so the play goes through and leaves 0.
        ServiceLocator.Find<ConsumableInventory>().Add(new ConsumableCoin(), 1);
        TapThroughLoading("Popup_LevelStart(Clone)/OnClickPlay", "Game");
        Assert.Equal(0, Coins());
    }

    [Fact]
    public void BackClosesTheLevelPopupButNotWhileATutorialIsOpen()
    {
        Boot(host, dataFolder);
        // A tutorial opened before the level popup keeps Back from closing it; once the tutorial
        // is closed, Back works.
        var tutorial = ServiceLocator.Find<SeganX.UIManager>().OpenPopup<TutorialSuite>(new GameObject("Tutorial", typeof(TutorialSuite)));
        OpenFirstLevel();

        host.Back();
        Assert.True(IsOpen<Popup_LevelStart>());
        tutorial.Close();
        host.Wait(0.1f);
        host.Back();
        host.Wait(0.1f);
        Assert.False(IsOpen<Popup_LevelStart>());
    }

    [Fact]
    public void TheMapShowsEachLevelAndPinsTheLastPlayedOneWhileLockedNodesAndTheLastSignOnlyInform()
    {
        // Level 1 is stored as won with two stars, level 2 as unlocked and last played, and house
        // 1 as unlocked and opened; levels not listed are expected to be locked.
        Boot(host, dataFolder, "LevelManager", "{'levels':[{'id':1,'maxStar':2,'isUnlocked':true},{'id':2,'isUnlocked':true}],'lastPlayedLevel':2}",
            "ChunkManager", "{'chunks':[{'id':1,'isUnlocked':true,'isOpened':true}]}");

        Assert.Equal("stars2", Node(1, 1).starImage.sprite.name);
        Assert.Equal("9", Node(2, 1).levelIndexLabel.text);
        // The pin sits on the last played level, 2.
        Assert.Equal(Node(1, 2).transform.position, host.Find<PinPresenter>().pinImage.position);
        var house = host.Find("MapPortion1(Clone)/chunks/house").GetComponent<ChunkIcon>();
        Assert.Equal("before", house.houseSpine.AnimationState.Tracks.Items[0].Animation.Name);

        // Locked node 3 is half transparent and shows no stars; tapping it opens no popup and
        // leaves the pin where it was.
        var locked = Node(1, 3);
        Assert.Equal(0.5f, locked.canvasGroup.alpha);
        Assert.False(locked.starsContainer.activeSelf);
        host.Tap("MapPortion1(Clone)/nodes/LevelNodeIcon#3");
        host.Wait(1);
        Assert.False(IsOpen<Popup_LevelStart>());
        Assert.Equal(Node(1, 2).transform.position, host.Find<PinPresenter>().pinImage.position);

        // Node 5 carries the lucky wheel. Tapping it while it is locked, and tapping the end sign,
        // each log their own message line, matched by its exact text.
        Assert.True(Node(1, 5).luckyWheelNode.activeSelf);
        host.Tap("MapPortion1(Clone)/nodes/LevelNodeIcon#5");
        host.Tap("sign/OnClick");
        Assert.Contains("[message] باید مراحل قبل رو تمام کنید.", Headless.Lines);
        Assert.Contains("[message] مراحل جدید به زودی اضافه می\u200Cشوند.", Headless.Lines);
    }

    [Fact]
    public void TheHarvestAndChallengeButtonsShowOnceTheirGatesArePassedAndTheChallengeButtonOpensTheHub()
    {
        // For a fresh player neither button shows, and the pause menu on the map offers exit but
        // not back to map.
        Boot(host, dataFolder);
        var hud = host.Find<MapHudPresenter>();
        Assert.False(hud.harvestButtonObject.activeSelf);
        Assert.False(hud.challengeButtonObject.activeSelf);
        host.Tap("hud/OnClickSettings");
        var pauseMenu = ServiceLocator.Find<SeganX.UIManager>().GetPopupInstance<Popup_PauseMenu>();
        Assert.True(pauseMenu.ExitGame.activeSelf);
        Assert.False(pauseMenu.BackToMap.activeSelf);

        // Finishing house 1 and giving level 9 a star passes both gates; the map is reloaded so
        // the HUD reads the new state.
        ServiceLocator.Find<ChunkManager>().ChunkFinished(1);
        ServiceLocator.Find<LevelManager>().SetLevelStar(9, 1);
        SceneManager.LoadScene("MapSaga");
        host.Wait(1);
        hud = host.Find<MapHudPresenter>();
        Assert.True(hud.harvestButtonObject.activeSelf);
        Assert.True(hud.challengeButtonObject.activeSelf);
        Assert.Equal("0", hud.passedChallengeLabel.text);
        // The total is the number of pyramid levels of house 1; none has been passed yet, so the
        // passed label reads 0.
        Assert.Equal(ServiceLocator.Find<LevelManager>().GetPyramidLevels(1).Count.ToString(), hud.totalChallengeLabel.text);

        TapThroughLoading("GoToChallenges", "Hub");
    }

    [Fact]
    public void TheOfferIconsCountDownTheWholeTimeLeftAndTheLiveOpsCountdownHidesWhenItEnds()
    {
        // The custom offer is stored as active since now. The configuration's second argument, 3 ×
        // 24 × 60, matches the timer starting just under 72 hours.
        Boot(host, dataFolder, "CustomOfferManager", "{'idleStartTime':'0','activeStartTime':'" + SecondsAgo(0) + "','coolDownStartTime':'0'}");
        ServiceLocator.Find<CustomOfferManager>().SetConfiguration(30, 3 * 24 * 60, 1.5f, 1440);
        // Live ops end ten seconds from now, so the countdown reads 00:00:0x; after eleven seconds
        // its panel is gone and Find throws.
        ServiceLocator.Find<LiveOpsManager>().SetEndOfLiveOpsDate(System.DateTime.Now.AddSeconds(10));
        SceneManager.LoadScene("MapSaga");
        host.Wait(1);

        Assert.StartsWith("71:59:", Text("hud/specialOffer/timer"));
        Assert.StartsWith("00:00:0", Text("liveOpsSpecialOffer/timerPanel/timer"));
        host.Wait(11);
        Assert.Throws<System.ArgumentException>(() => host.Find("liveOpsSpecialOffer/timerPanel"));
    }
}
