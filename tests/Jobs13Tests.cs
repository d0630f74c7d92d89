using System.IO;
using System.Linq;
using Host;
using Newtonsoft.Json;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.SplitTesting;
using RTLTMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Boot, the screen changes, the saga map, its HUD and starting a level, as a player reaches them.
/// </summary>
public class Jobs13Tests
{
    private readonly GameHost host = new GameHost();

    /// <summary>
    /// A boot on a fresh folder whose stored data holds these entries (a service's name, its data).
    /// </summary>
    private void Boot(params (string key, object data)[] stored)
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllText(Path.Combine(folder, "playerprefs.json"),
            JsonConvert.SerializeObject(stored.ToDictionary(entry => entry.key, entry => JsonConvert.SerializeObject(entry.data))));
        host.Boot(folder);
    }

    private static (string, object) Inventory(int coins, int freeEntries)
    {
        return ("ConsumableInventory", new { items = new object[] { new { type = "ConsumableCoin", stock = coins }, new { type = "ConsumableLevelEntry", stock = freeEntries } } });
    }

    private static string Scene()
    {
        return SceneManager.GetActiveScene().name;
    }

    private string Text(string path)
    {
        return host.Find(path).GetComponent<RTLTextMeshPro>().text;
    }

    private static int Stock(ConsumableType type)
    {
        return ServiceLocator.Find<ConsumableInventory>().GetStockNumber(type);
    }

    private static bool IsOpen<T>() where T : SeganX.UIState
    {
        return ServiceLocator.Find<SeganX.UIManager>().GetPopupInstance<T>() != null;
    }

    private static void AssertNoFault()
    {
        Assert.DoesNotContain(Headless.Lines, line => line.StartsWith("[exception]") || line.StartsWith("[error]"));
    }

    /// <summary>
    /// A tap that changes the screen: the loading scene shows until the next scene has loaded.
    /// </summary>
    private void TapThroughLoading(string path, string nextScene)
    {
        host.Tap(path);
        Assert.Equal("Loading", Scene());
        host.Wait(1);
        Assert.Equal(nextScene, Scene());
        Assert.Null(host.Find<LoadingScene>());
        AssertNoFault();
    }

    private LevelNodeIcon Node(int portion, int node)
    {
        return host.Find("MapPortion" + portion + "(Clone)/nodes/LevelNodeIcon#" + node).GetComponent<LevelNodeIcon>();
    }

    /// <summary>
    /// Level 1 of a new player: its house's story first, then the level popup.
    /// </summary>
    private void OpenFirstLevel()
    {
        host.Wait(5);
        host.Tap("MapPortion1(Clone)/nodes/LevelNodeIcon#1");
        host.Wait(1);
        host.Tap("SkipDialogues");
        host.Wait(1);
    }

    [Fact]
    public void TheSplashStaysThreeSecondsWhileTheChainRunsThenTheMapOpensOnTheStoredData()
    {
        Boot(Inventory(300, 0));

        host.Wait(2.8f);
        Assert.Equal("Splash", Scene());
        Assert.Equal(4, ServiceLocator.Find<UserCohortAssignmentManager>().AssignedCohortId());
        Assert.True(ServiceLocator.Find<LiveOpsManager>().IsActive());
        host.Wait(0.5f);
        Assert.Equal("MapSaga", Scene());
        Assert.Equal("300", Text("hud/coins/coinLabel"));

        var uiManager = ServiceLocator.Find<SeganX.UIManager>();
        new GameObject("Main").AddComponent<Main>();
        Assert.Single(Object.FindObjectsOfType<Main>());
        Assert.Same(uiManager, ServiceLocator.Find<SeganX.UIManager>());
        AssertNoFault();
    }

    [Fact]
    public void PlaySpendsAFreeEntryAndTheLoadingSceneLeadsToTheGameAndBackToTheMap()
    {
        Boot(Inventory(300, 1));
        OpenFirstLevel();
        Assert.Equal("1", Text("levelIndexLable"));
        Assert.Equal("100", Text("levelEntryCoin"));
        Assert.Equal("1 رایگان", Text("noEntranceText"));

        TapThroughLoading("OnClickPlay", "Game");
        Assert.Equal(0, Stock(new ConsumableLevelEntry()));
        Assert.Equal(300, Stock(new ConsumableCoin()));
        Assert.Equal(1, ServiceLocator.Find<LevelManager>().CurrentLevel().id);

        host.Tap("menu/OnClickSettings");
        TapThroughLoading("OnClickBackToMapButton", "MapSaga");
    }

    [Fact]
    public void WithoutFreeEntriesPlayTakesTheEntryPriceAndWithTooFewCoinsOpensTheShopAndTakesNothing()
    {
        Boot(Inventory(99, 0));
        OpenFirstLevel();

        host.Tap("Popup_LevelStart(Clone)/OnClickPlay");
        Assert.True(IsOpen<Popup_Shop>());
        Assert.True(IsOpen<Popup_LevelStart>());
        Assert.Contains("[message] سکه کافی ندارید.", Headless.Lines);
        Assert.Equal(99, Stock(new ConsumableCoin()));
        Assert.Equal("MapSaga", Scene());

        ServiceLocator.Find<ConsumableInventory>().Add(new ConsumableCoin(), 1);
        TapThroughLoading("Popup_LevelStart(Clone)/OnClickPlay", "Game");
        Assert.Equal(0, Stock(new ConsumableCoin()));
    }

    [Fact]
    public void BackClosesTheLevelPopupButNotWhileATutorialIsOpen()
    {
        Boot();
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
        Boot(("LevelManager", new { levels = new object[] { new { id = 1, maxStar = 2, isUnlocked = true }, new { id = 2, isUnlocked = true } }, lastPlayedLevel = 2 }),
            ("ChunkManager", new { chunks = new[] { new { id = 1, isUnlocked = true, isOpened = true } } }));
        host.Wait(5);

        Assert.Equal("stars2", Node(1, 1).starImage.sprite.name);
        Assert.Equal("9", Node(2, 1).levelIndexLabel.text);
        Assert.Equal(Node(1, 2).transform.position, host.Find<PinPresenter>().pinImage.position);
        var house = host.Find("MapPortion1(Clone)/chunks/house").GetComponent<ChunkIcon>();
        Assert.Equal("before", house.houseSpine.AnimationState.Tracks.Items[0].Animation.Name);

        var locked = Node(1, 3);
        Assert.Equal(0.5f, locked.canvasGroup.alpha);
        Assert.False(locked.starsContainer.activeSelf);
        host.Tap("MapPortion1(Clone)/nodes/LevelNodeIcon#3");
        host.Wait(1);
        Assert.False(IsOpen<Popup_LevelStart>());
        Assert.Equal(Node(1, 2).transform.position, host.Find<PinPresenter>().pinImage.position);

        Assert.True(Node(1, 5).luckyWheelNode.activeSelf);
        host.Tap("MapPortion1(Clone)/nodes/LevelNodeIcon#5");
        host.Tap("sign/OnClick");
        Assert.Contains("[message] باید مراحل قبل رو تمام کنید.", Headless.Lines);
        Assert.Contains("[message] مراحل جدید به زودی اضافه می\u200Cشوند.", Headless.Lines);
    }

    [Fact]
    public void TheHarvestAndChallengeButtonsShowOnceTheirGatesArePassedAndTheChallengeButtonOpensTheHub()
    {
        Boot();
        host.Wait(5);
        var hud = host.Find<MapHudPresenter>();
        Assert.False(hud.harvestButtonObject.activeSelf);
        Assert.False(hud.challengeButtonObject.activeSelf);
        host.Tap("hud/OnClickSettings");
        var pauseMenu = ServiceLocator.Find<SeganX.UIManager>().GetPopupInstance<Popup_PauseMenu>();
        Assert.True(pauseMenu.ExitGame.activeSelf);
        Assert.False(pauseMenu.BackToMap.activeSelf);

        ServiceLocator.Find<ChunkManager>().ChunkFinished(1);
        ServiceLocator.Find<LevelManager>().SetLevelStar(9, 1);
        SceneManager.LoadScene("MapSaga");
        host.Wait(1);
        hud = host.Find<MapHudPresenter>();
        Assert.True(hud.harvestButtonObject.activeSelf);
        Assert.True(hud.challengeButtonObject.activeSelf);
        Assert.Equal("0", hud.passedChallengeLabel.text);
        Assert.Equal(ServiceLocator.Find<LevelManager>().GetPyramidLevels(1).Count.ToString(), hud.totalChallengeLabel.text);

        TapThroughLoading("GoToChallenges", "Hub");
    }
}
