/*
 * Plays the game end to end through a GameHost on the shipped data. Each test boots with stored
 * player data given as key and JSON pairs, taps UI objects by path, waits for scenes and popups to
 * settle, and then asserts on popups, the current scene, PlayerPrefs and the lines logged to
 * Headless.Lines. Booting again with only the data folder starts a second session, which is how
 * the tests check what the first session kept. host.Find throws ArgumentException when nothing
 * matches, so a bare Find call works as an assertion that the object exists. The private helpers
 * open a level from the map, play a level to a result, or report a win of level 10 and return to
 * the map.
 */
using System;
using System.IO;
using System.Linq;
using DalreTor.HexaWord.Presentation.UserIntruction;
using Host;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.SplitTesting;
using Norbevex.Foundation.Unity.Configuration;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// Tutorials, settings, rate us, back and quit, analytics, split testing, live ops, saving and the
/// developer cheat, played through the host on the shipped data.
/// </summary>
public class AppServiceTests
{
    /// <summary>
    /// xUnit builds a new instance of the class for each test, so every test gets its own host and
    /// its own temporary data folder.
    /// </summary>
    private readonly GameHost host = new GameHost();
    private readonly string dataFolder = Directory.CreateTempSubdirectory().FullName;

    /// <summary>
    /// A new player who took today's daily reward and has coins to spend.
    /// </summary>
    private static readonly string[] NewPlayer = { "DailyRewardManager", DailyRewardTaken(), "ConsumableInventory", Inventory(5000) };

    /// <summary>
    /// A player past the first house: levels 1 to 9 won, the second house open, the tutorials done.
    /// </summary>
    private static readonly string[] AfterTheFirstHouse = NewPlayer.Concat(new[]
    {
        "LevelManager", "{'levels':[" + string.Join(",", Enumerable.Range(1, 9).Select(id => "{'id':" + id + ",'maxStar':3,'isUnlocked':true,'roundPlayed':1,'roundWon':1}")) + ",{'id':10,'isUnlocked':true}]}",
        "ChunkManager", "{'chunks':[{'id':1,'isUnlocked':true,'isOpened':true,'isPassed':true,'isFinished':true},{'id':2,'isUnlocked':true,'isOpened':true}]}",
        "TutorialManager", "{'completedTutorialIds':['map','level_1','level_2','level_3','win']}"
    }).ToArray();

    /// <summary>
    /// Level 10 is the first level of the second house, which AfterTheFirstHouse leaves unlocked
    /// and unplayed.
    /// </summary>
    private const string LevelTen = "MapPortion2(Clone)/nodes/LevelNodeIcon#2";

    /// <summary>
    /// From the map: the level's node, its house's story when it tells one, then Play.
    /// </summary>
    private void StartLevel(string node, bool story = false)
    {
        host.Tap(node);
        // The waits give the level popup time to open and the game scene time to load before the
        // next tap.
        host.Wait(1);
        if (story)
            host.Tap("SkipDialogues");
        host.Tap("OnClickPlay");
        host.Wait(6);
    }

    /// <summary>
    /// Taps the card that plays on the target, or else the deck, until a result shows.
    /// </summary>
    private void PlayToTheEnd()
    {
        var game = host.Find<GamePresenter>();
        var gameController = ServiceLocator.Find<GameController>();
        // The loop stops as soon as a win or lose popup exists. The 60-move bound ends the loop
        // even if no result ever shows.
        for (int move = 0; move < 60 && Popup<Popup_Win>() == null && Popup<Popup_Lose>() == null; move++)
        {
            (gameController.GetMatchCardPresenter() ?? game.GetCardPresenterOf(gameController.DeckCards()[0].id)).OnPointerClick(null);
            host.Wait(1.5f);
        }
    }

    [Fact]
    public void TheFirstLevelsTutorialsWaitForTheHighlightedCardsDoNotComeBackAndEndWithTheirLevel()
    {
        Boot(host, dataFolder, NewPlayer);
        StartLevel("MapPortion1(Clone)/nodes/LevelNodeIcon#1", story: true);
        var suite = Popup<TutorialSuite>();
        // While the tutorial suite is open, the game HUD keeps its menu hidden.
        Assert.False(host.Find<GameHudPresenter>().menuObject.activeSelf);
        host.Tap("GoToNextPage");
        Assert.IsType<MatchHintTutorialPage>(suite.GetComponentInChildren<TutorialPage>());
        // The first page is the match hint, and undo stays hidden until its own tutorial comes.
        Assert.False(host.Find<GameHudPresenter>().undoObject.activeSelf);

        host.Tap("tableau/Card(Clone)#3");
        host.Wait(2);
        var jack = host.Find<GamePresenter>().GetCardPresenterOf(4);
        Assert.IsType<InteractiveTutorialPage>(suite.GetComponentInChildren<TutorialPage>());
        // The highlighted card is moved to the UI sorting layer while the interactive page waits
        // for it to be tapped.
        Assert.Equal("UI", jack.sortingGroup.sortingLayerName);
        host.Tap("tableau/Card(Clone)#3");
        host.Wait(2);
        // The card with id 4 (the jack) becomes the target, so the target rank is 11. After card
        // #1 the rank is 12 and the suite has closed.
        Assert.Equal(11, ServiceLocator.Find<GameController>().TargetCard.rank);
        host.Tap("tableau/Card(Clone)#1");
        host.Wait(2);
        Assert.Null(Popup<TutorialSuite>());
        Assert.Equal(12, ServiceLocator.Find<GameController>().TargetCard.rank);

        // A second session on the same folder opens level 1 without the tutorial and with undo
        // shown, so the finished tutorial was stored.
        Boot(host, dataFolder);
        StartLevel("MapPortion1(Clone)/nodes/LevelNodeIcon#1");
        Assert.Null(Popup<TutorialSuite>());
        Assert.True(host.Find<GameHudPresenter>().undoObject.activeSelf);

        // Level 3 won without the undo its tutorial waits for: the tutorial ends with the level.
        Boot(host, dataFolder, "LevelManager", "{'levels':[{'id':1,'maxStar':3,'isUnlocked':true},{'id':2,'maxStar':3,'isUnlocked':true},{'id':3,'isUnlocked':true}]}",
            "TutorialManager", "{'completedTutorialIds':['map','level_1','level_2']}");
        StartLevel("MapPortion1(Clone)/nodes/LevelNodeIcon#3");
        // Discarding the top deck card is what brings up the undo tutorial page asserted next.
        ServiceLocator.Find<GameController>().DiscardTheTopCardFromDeck();
        host.Wait(2);
        Assert.IsType<ShowUndoTutorialPage>(Popup<TutorialSuite>().GetComponentInChildren<TutorialPage>());
        PlayToTheEnd();
        // The win popup of a level whose tutorial was still running offers no retry.
        Assert.False(Popup<Popup_Win>().retryButton.interactable);
        host.Tap("Popup_Win(Clone)/Back");
        host.Wait(6);
        Assert.Equal("MapSaga", Scene());
        Assert.Null(Popup<TutorialSuite>());
        // The tutorial's page name must appear in a logged analytics line even though the undo was
        // never used.
        Assert.Contains(Headless.Lines, line => line.StartsWith("[adjust] y9f43r ") && line.Contains("page_name=level3_undo"));
        AssertNoFault();
    }

    [Fact]
    public void TheSlidersSetTheVolumesWhichAreKeptAndLeavingAGameFromItsMenuSaves()
    {
        Boot(host, dataFolder, AfterTheFirstHouse);
        host.Tap("hud/OnClickSettings");
        // The bare Find asserts that the settings popup shows its exit button.
        host.Find("OnClickExitButton");
        host.Tap("SettingButton");
        host.Slide("musicSlider", 0.05f);
        host.Slide("soundSlider", 0.6f);
        // The music slider set to 0.05 shows its off marker, while the sound slider at 0.6 does
        // not, as the ArgumentException from Find proves.
        host.Find("musicSlider/off");
        Assert.Throws<ArgumentException>(() => host.Find("soundSlider/off"));
        host.Tap("HelpButton");
        Assert.NotNull(Popup<Popup_Help>());
        host.Back();
        host.Tap("Credits");
        Assert.NotNull(Popup<Popup_Credits>());
        host.Back();
        // These Backs close help, then credits, then the settings, leaving the map free for the
        // next tap.
        host.Back();

        StartLevel(LevelTen);
        // Playing one matching card changes the coins before they are read. The later boot then
        // shows that leaving through the game menu saved them.
        ServiceLocator.Find<GameController>().GetMatchCardPresenter().OnPointerClick(null);
        host.Wait(2);
        int coins = Coins();
        host.Tap("menu/OnClickSettings");
        host.Tap("OnClickBackToMapButton");
        host.Wait(6);
        Assert.Equal("MapSaga", Scene());

        Boot(host, dataFolder);
        Assert.Equal(coins, Coins());
        var sound = ServiceLocator.Find<SoundManager>();
        // Both volumes come back exactly as the sliders set them in the first session.
        Assert.Equal(0.05f, sound.MusicVolume);
        Assert.Equal(0.6f, sound.SoundVolume);
        AssertNoFault();
    }

    [Fact]
    public void AWinAfterTheSecondHousesFirstLevelAsksForARatingOnTheMap()
    {
        Boot(host, dataFolder, AfterTheFirstHouse);
        StartLevel(LevelTen);
        PlayToTheEnd();
        host.Tap("Popup_Win(Clone)/Back");
        host.Wait(6);

        // Winning the second house's first level and going back shows rate us on the map.
        Assert.NotNull(Popup<Popup_RateUs>());
        host.Tap("StarButton#4");
        host.Tap("OnClickSubmit");
        Assert.Contains("[billing] rate " + Application.identifier, Headless.Lines);
        // Submitting four stars logs a rating request with the app identifier and stores 1 as
        // RateUsStatus.
        Assert.Equal(1, PlayerPrefs.GetInt("RateUsStatus"));
        Assert.Null(Popup<Popup_RateUs>());
        AssertNoFault();
    }

    /// <summary>
    /// Wins level 10 as its win popup reports it, then comes back to the map through the hub.
    /// </summary>
    private void WinLevelTenAndReturnToTheMap()
    {
        // Sets level 10 as current and propagates a win event directly instead of playing. The
        // trip through the hub then brings the map back, where rate us would show.
        ServiceLocator.Find<LevelManager>().SetCurrentLevel(10);
        ServiceLocator.Find<EventManager>().Propagate(new LevelFinishGameEvent(true), this);
        host.Tap("GoToChallenges");
        host.Wait(5);
        host.Tap("GoToMap");
        host.Wait(5);
    }

    [Fact]
    public void RateUsShowsOncePerSessionAndNoMoreAfterTheFourthLater()
    {
        Store(dataFolder);
        // Starting the later counter at 3 means a single cancel reaches 4, the limit in the test's
        // name.
        PlayerPrefs.SetInt("RateUsLaterNumber", 3);
        PlayerPrefs.Save();
        Boot(host, dataFolder, AfterTheFirstHouse);
        WinLevelTenAndReturnToTheMap();
        host.Tap("OnClickCancelButton");
        Assert.Equal(4, PlayerPrefs.GetInt("RateUsLaterNumber"));
        // A second win in the same session shows no popup, even though the counter alone would
        // allow it.
        WinLevelTenAndReturnToTheMap();
        Assert.Null(Popup<Popup_RateUs>());

        // After a quit and a new session, rate us still stays hidden because the counter is at 4.
        // No rating line is ever logged.
        host.Quit();
        Boot(host, dataFolder);
        WinLevelTenAndReturnToTheMap();
        Assert.Null(Popup<Popup_RateUs>());
        Assert.DoesNotContain(Headless.Lines, line => line.StartsWith("[billing] rate"));
        AssertNoFault();
    }

    [Fact]
    public void BackAsksBeforeQuittingTheMapOrLeavingAGameAndTakesTheHubToTheMap()
    {
        Boot(host, dataFolder, AfterTheFirstHouse);
        host.Back();
        // The first Back on the map closes the live ops offer popup that shows at boot. Only the
        // second Back opens the quit confirmation.
        Assert.Null(Popup<Popup_SpecialOfferLiveOps>());
        host.Back();
        Assert.NotNull(Popup<Popup_Confirmation>());
        // Back on the confirmation dismisses it without asking the application to quit.
        host.Back();
        Assert.Null(Popup<Popup_Confirmation>());
        Assert.False(Headless.QuitRequested);

        host.Tap("GoToChallenges");
        host.Wait(5);
        Assert.Equal("Hub", Scene());
        // Back in the hub goes to the map without any confirmation.
        host.Back();
        host.Wait(5);
        Assert.Equal("MapSaga", Scene());

        StartLevel(LevelTen);
        // Back during a game asks first, and Yes leaves to the map.
        host.Back();
        host.Tap("OnClickYesButton");
        host.Wait(6);
        Assert.Equal("MapSaga", Scene());

        host.Back();
        // On the map, Yes on the confirmation requests the quit.
        host.Tap("OnClickYesButton");
        Assert.True(Headless.QuitRequested);
        AssertNoFault();
    }

    [Fact]
    public void AWinBecomesAdjustEventsWithItsParametersAndTheLevelFlagIsSentOnce()
    {
        Boot(host, dataFolder, NewPlayer);
        StartLevel("MapPortion1(Clone)/nodes/LevelNodeIcon#1", story: true);
        PlayToTheEnd();
        // Keeps the coins shown on the win popup, to compare them with the transaction_amount
        // parameter of the first win event.
        string coinsWon = Text("Popup_Win(Clone)/coinsWon");
        // Retry opens the level popup again, so Play is tapped to replay level 1.
        host.Tap("RetryGame");
        host.Wait(6);
        host.Tap("OnClickPlay");
        host.Wait(6);
        PlayToTheEnd();

        // Lines starting with this token are the win events, one for each of the two wins.
        var wins = Headless.Lines.FindAll(line => line.StartsWith("[adjust] fy7ndv "));
        Assert.Equal(2, wins.Count);
        Assert.Contains("page_name=result_win, page_source=on_demand, activity_type=end_match, activity_name=result_win", wins[0]);
        Assert.Contains("transaction_amount=" + coinsWon + ", match_id=", wins[0]);
        Assert.Contains("player_level=1, state_level=1", wins[1]);
        // The level-completion flag is logged exactly once even though level 1 was won twice.
        Assert.Contains("flag_name=complete_level1", Assert.Single(Headless.Lines, line => line.StartsWith("[adjust] frxyxl ")));
        AssertNoFault();
    }

    [Fact]
    public void ClosingTheLevelPopupIsSentAsAClose()
    {
        Boot(host, dataFolder, AfterTheFirstHouse);
        host.Tap(LevelTen);
        host.Wait(1);
        host.Tap("OnClickClose");

        // Closing the level popup logs exactly one line with this token, and its activity name is
        // match_info_close.
        Assert.Contains("activity_name=match_info_close,", Assert.Single(Headless.Lines, line => line.StartsWith("[adjust] j02u3p ")));
    }

    [Fact]
    public void AnEventMarkedOfflineOnlyIsNotSentWithoutAConnection()
    {
        Boot(host, dataFolder, NewPlayer);
        var events = ServiceLocator.Find<EventManager>();
        events.Propagate(new AdRequestEvent("tapsell"), this);
        // While servers answer, the ad request is logged once with its token.
        Assert.Single(Headless.Lines, line => line.StartsWith("[adjust] w3627t "));

        // The device loses its connection: no server answers any more.
        Headless.Reset();
        // Reset also empties Headless.Lines, since the Single below counts only lines logged after
        // it. Of the request and the completion, only the completion is logged.
        events.Propagate(new AdRequestEvent("tapsell"), this);
        events.Propagate(new AdCompleteEvent("tapsell"), this);

        // The first 15 characters are the prefix and the event token, which skips the parameters
        // that follow them.
        Assert.Equal("[adjust] 87wv2x", Assert.Single(Headless.Lines, line => line.StartsWith("[adjust] ")).Substring(0, 15));
    }

    [Fact]
    public void ANewPlayerGetsTheServersCohortOnceAndKeepsItAndTheCohortSetsTheCardFaces()
    {
        Boot(host, dataFolder, NewPlayer);
        Assert.Equal(4, ServiceLocator.Find<UserCohortAssignmentManager>().AssignedCohortId());
        Assert.Contains("\"assignedCohortId\":4", PlayerPrefs.GetString("UserCohortAssignmentManager"));
        Assert.Equal("Art/Cards/Ace of Spades", new CardConfigsController().Find(0).image.name);

        Boot(host, dataFolder, "UserCohortAssignmentManager", "{'assignedCohortId':2}");
        // A stored cohort of 2 is kept rather than asked again, is reported in analytics, and
        // switches the faces to the flat pictures.
        Assert.Equal(2, ServiceLocator.Find<UserCohortAssignmentManager>().AssignedCohortId());
        Assert.Contains(Headless.Lines, line => line.StartsWith("[adjust] ") && line.Contains("cohort_version=2"));
        Assert.DoesNotContain(Headless.Lines, line => line.Contains("cohort_version=4"));
        Assert.Equal("Art/Cards/Flat Pictures/Ace of Spades", new CardConfigsController().Find(0).image.name);
    }

    [Fact]
    public void LiveOpsFromTheServerSetsItsConfigurationAndSwitchesTheMap()
    {
        Boot(host, dataFolder, NewPlayer);

        // With live ops active on the server, the map background sprite comes from the live ops
        // art, the offer popup opens, and the HUD shows the offer button.
        Assert.True(ServiceLocator.Find<LiveOpsManager>().IsActive());
        Assert.Equal("Art/LiveOps/Map1Background", host.Find("map1Background").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.NotNull(Popup<Popup_SpecialOfferLiveOps>());
        host.Find("hud/liveOpsSpecialOffer");
    }

    [Fact]
    public void WithoutLiveOpsFromTheServerItsConfigurationIsNotSet()
    {
        Store(dataFolder);
        var server = Resources.Load<FakeLiveOpsServerCommunicatorConfigurer>("Configuration/FakeLiveOpsServerCommunicatorConfigurer");
        server.isLiveOpsActive = false;
        // Builds the services directly instead of booting, with the fake server switched to
        // inactive live ops.
        var configuration = StartServices(server, Resources.Load<ScriptableConfiguration>("Configuration/LiveOpsManagerConfigurer"));
        var liveOps = new LiveOpsManager(new FakeLiveOpsServerCommunicator());

        liveOps.ManageLiveOps(() => { });

        Assert.False(liveOps.IsActive());
        // No MapDecorator or LiveOpsSpecialOfferManager configurer is registered when live ops
        // stays inactive.
        Assert.Null(configuration.FindConfigurer<MapDecorator>());
        Assert.Null(configuration.FindConfigurer<LiveOpsSpecialOfferManager>());
    }

    [Fact]
    public void QuittingAndStartingAgainBringsEveryServicesDataBack()
    {
        Boot(host, dataFolder, AfterTheFirstHouse.Concat(new[]
        {
            "PyramidManager", "{'pyramids':[{'id':1,'isUnlocked':true,'isOpened':true,'rowData':[{'index':1,'isUnlocked':true,'isPassed':true,'isFinished':true}]}]}",
            "HarvestManager", "{'lastHarvestTime':'1700000000','externallyHarvestAvailable':true}",
            "SoundManager", "{'soundVolume':0.3,'musicVolume':0.2}",
            "CustomOfferManager", "{'maxShopPurchase':2,'idleStartTime':'1700000000','activeStartTime':'0','coolDownStartTime':'0'}",
            "LiveOpsSpecialOfferManager", "{'numberOfPurchasedOffers':1}",
            "CreditManager", "{'isClaimedInstagramReward':true,'lastAdvertisementTime':'0','lastWhatsappTime':'0','lastSmsTime':'0'}"
        }).ToArray());
        StartLevel(LevelTen);
        ServiceLocator.Find<GameController>().GetMatchCardPresenter().OnPointerClick(null);
        host.Wait(2);
        int coins = Coins();
        // Quitting rather than leaving through a menu must still save every service's data.
        host.Quit();

        Boot(host, dataFolder);

        Assert.Equal(coins, Coins());
        // Each pair is a PlayerPrefs key and a fragment its saved JSON must contain. Level 9 was
        // seeded without a star value and comes back with 'star':0. The daily reward fragment is
        // the seeded JSON with braces trimmed from both ends.
        var kept = new[]
        {
            ("LevelManager", "'id':9,'star':0,'maxStar':3,'isUnlocked':true"), ("ChunkManager", "'isFinished':true"),
            ("PyramidManager", "'isPassed':true"), ("TutorialManager", "'level_3'"),
            ("HarvestManager", "'lastHarvestTime':'1700000000','externallyHarvestAvailable':true"), ("DailyRewardManager", NewPlayer[1].Trim('{', '}')),
            ("SoundManager", "'soundVolume':0.3,'musicVolume':0.2"), ("CustomOfferManager", "'maxShopPurchase':2"),
            ("LiveOpsSpecialOfferManager", "'numberOfPurchasedOffers':1"), ("CreditManager", "'isClaimedInstagramReward':true")
        };
        foreach (var (key, data) in kept)
            Assert.Contains(data.Replace('\'', '"'), PlayerPrefs.GetString(key));
        AssertNoFault();
    }

    [Fact]
    public void TheGameHudsCheatButtonAddsTenThousandCoins()
    {
        Boot(host, dataFolder, AfterTheFirstHouse);
        StartLevel(LevelTen);
        int coins = Coins();

        host.Tap("hud/OnClickCheat");

        // The cheat adds exactly 10000 coins.
        Assert.Equal(coins + 10000, Coins());
        // The HUD label shows the coins with group separators in the current culture, for example
        // 15000 as 15,000 in en-US.
        Assert.Equal(Coins().ToString("N0"), Text("hud/coins/coinLabel"));
        AssertNoFault();
    }
}
