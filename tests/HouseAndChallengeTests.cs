/*
 * Plays house stories, the harvest and the challenge pyramids end to end through GameHost on the
 * shipped data. Boot is given pairs of a manager name and the stored JSON to start from, built by
 * the small string helpers here. Moves are replayed as taps on object paths, and the challenge
 * helpers walk from the map into a pyramid node and through a won level back to the hub. Checks
 * read popups, label text, sprite names, coins and manager state, and use host.Find throwing
 * ArgumentException to show an object is gone.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using Norbevex.Foundation.Base;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

/// <summary>
/// House stories, the harvest and the challenge pyramids, played through the host on the shipped
/// data from progress stored as the game stores it.
/// </summary>
public class HouseAndChallengeTests
{
    /// <summary>
    /// House 1 is passed and finished; house 2 is unlocked and opened but not passed.
    /// </summary>
    private const string FirstHouseFinished = "{'chunks':[{'id':1,'isUnlocked':true,'isOpened':true,'isPassed':true,'isFinished':true},{'id':2,'isUnlocked':true,'isOpened':true}]}";

    private readonly GameHost host = new GameHost();
    /// <summary>
    /// A new temporary folder per test instance, so stored progress never carries between tests.
    /// </summary>
    private readonly string dataFolder = Directory.CreateTempSubdirectory().FullName;

    /// <summary>
    /// The stored levels: these won with three stars, the last of them played last, and the
    /// others as listed (JSON objects).
    /// </summary>
    private static string Levels(int[] won, params string[] others)
    {
        // For example Levels(new[] {1, 2}, "{'id':3}") gives levels 1 and 2 won with 3 stars, then
        // level 3 as given, and lastPlayedLevel 2; won must not be empty, as Last() throws on an
        // empty sequence.
        var levels = won.Select(id => "{'id':" + id + ",'maxStar':3,'isUnlocked':true}").Concat(others);
        return "{'levels':[" + string.Join(",", levels) + "],'lastPlayedLevel':" + won.Last() + "}";
    }

    private static int[] Range(int first, int last)
    {
        // Inclusive: Range(1, 9) yields 1 to 9, Range(5, 4) is empty, and a last below first - 1
        // makes Enumerable.Range throw.
        return Enumerable.Range(first, last - first + 1).ToArray();
    }

    /// <summary>
    /// Taps in turn, 4 seconds apart: "d" the top card of the deck, a number the tableau card
    /// there, "t" the one tableau card left.
    /// </summary>
    private void Play(string moves)
    {
        foreach (string move in moves.Split(' '))
        {
            // "d" taps the first drawPile card, "t" the tableau card path with no index, and
            // anything else the tableau card with that index; "7 d" taps tableau card #7 and then
            // the deck.
            host.Tap(move == "d" ? "drawPile/Card(Clone)#1" : move == "t" ? "tableau/Card(Clone)" : "tableau/Card(Clone)#" + move);
            host.Wait(4);
        }
    }

    /// <summary>
    /// From the map to the hub, to the pyramid on that page (paging right), to the node's popup.
    /// </summary>
    private void OpenChallenge(int page, string node)
    {
        host.Tap("GoToChallenges");
        host.Wait(5);
        for (int i = 1; i < page; i++)
            host.Tap("OnClickRightButton");
        host.Wait(1);
        host.Tap("Pyramid(Clone)#" + page + "/rows/" + node);
    }

    /// <summary>
    /// Plays the challenge level that has started with these moves, past its mission popup, and
    /// goes back to the hub from the win popup.
    /// </summary>
    private void WinChallenge(string moves)
    {
        Assert.NotNull(Popup<Popup_ShowMission>());
        host.Tap("OnClose");
        host.Wait(5);
        // A bare Find checks that the mission streak bar is shown, since Find throws when nothing
        // matches.
        host.Find("mission/missionStreakBar");
        Play(moves);
        host.Wait(2);
        Assert.NotNull(Popup<Popup_ChallengeWin>());
        host.Tap("winContent/Back");
        host.Wait(6);
    }

    [Fact]
    public void TheFirstLevelOfANewHouseTellsItsPrologueBeforeTheLevelPopup()
    {
        Boot(host, dataFolder);
        var story = ServiceLocator.Find<ChunkManager>().GetChunkDataById(1).config.prologueStory;

        host.Tap("MapPortion1(Clone)/nodes/LevelNodeIcon#1");
        host.Wait(1);
        Assert.Equal(story.dialogues[0].text, Text("dialogueLabel"));
        // The prologue comes first: the level popup stays closed until the dialogues are skipped.
        Assert.Null(Popup<Popup_LevelStart>());
        host.Tap("NextDialogue");
        Assert.Equal(story.dialogues[1].text, Text("dialogueLabel"));

        host.Tap("SkipDialogues");
        Assert.NotNull(Popup<Popup_LevelStart>());
        Assert.True(ServiceLocator.Find<ChunkManager>().GetChunkDataById(1).isOpened);
        Assert.Throws<ArgumentException>(() => host.Find("dialogueLabel"));
    }

    [Fact]
    public void AHouseWithNoStoryToTellFinishesAtOnce()
    {
        Boot(host, dataFolder, "ChunkManager", FirstHouseFinished, "LevelManager", Levels(Range(1, 9)));
        ServiceLocator.Find<ChunkManager>().SetCurrentChunk(2);
        bool finished = false;

        // Setup must call its finish callback at once, with no wait, when the current house has no
        // story.
        host.Find<DialoguePresenter>().Setup(() => finished = true, () => { });

        Assert.True(finished);
    }

    [Fact]
    public void APassedHouseTellsItsEpilogueThenFinishesAndOpensTheNextHouse()
    {
        // House 1 passed but not finished, with levels 1 to 8 won, makes boot play its epilogue
        // straight away.
        Boot(host, dataFolder, "ChunkManager", "{'chunks':[{'id':1,'isUnlocked':true,'isOpened':true,'isPassed':true}]}", "LevelManager", Levels(Range(1, 8)));
        var chunkManager = ServiceLocator.Find<ChunkManager>();
        Assert.Equal(chunkManager.GetChunkDataById(1).config.epilogueStory.dialogues[0].text, Text("dialogueLabel"));

        host.Tap("SkipDialogues");
        Assert.Equal("Grandma Rose", Text("Popup_ChunkFinish(Clone)/label"));
        Assert.Equal("Art/Heads/Character1Challenge", host.Find("Popup_ChunkFinish(Clone)/head").GetComponent<Image>().sprite.name);
        // The harvest button is absent until OK finishes the house.
        Assert.Throws<ArgumentException>(() => host.Find("OnClickHarvestButton"));
        host.Tap("OnClickOkButton");
        host.Wait(5);

        Assert.True(chunkManager.GetChunkDataById(1).isFinished);
        Assert.True(chunkManager.GetChunkDataById(2).isUnlocked);
        // Finishing house 1 unlocks house 2, makes level 9 current and unlocked, unlocks pyramid 1
        // and makes the harvest available.
        Assert.Equal(9, ServiceLocator.Find<LevelManager>().CurrentLevel().id);
        Assert.True(ServiceLocator.Find<LevelManager>().GetLevelDataById(9).isUnlocked);
        Assert.True(ServiceLocator.Find<PyramidManager>().GetPyramidDataById(1).isUnlocked);
        Assert.True(ServiceLocator.Find<HarvestManager>().ExternallyHarvestAvailable());
        host.Find("OnClickHarvestButton");
    }

    [Fact]
    public void CollectingTheHarvestPaysThePassedHousesAndRestartsItsTimer()
    {
        // A lastHarvestTime of '0' makes a harvest due; with house 1 finished, the first portrait
        // is set and the second left empty.
        Boot(host, dataFolder, "ChunkManager", FirstHouseFinished, "LevelManager", Levels(Range(1, 8)), "HarvestManager", "{'lastHarvestTime':'0'}");

        host.Tap("OnClickHarvestButton");
        Assert.Equal("300", Text("sumOfCoinText"));
        Assert.Equal("Art/Heads/Character1", host.Find("womanPrefab(Clone)#1/image").GetComponent<Image>().sprite.name);
        Assert.Null(host.Find("womanPrefab(Clone)#2/image").GetComponent<Image>().sprite);
        host.Tap("CollectButton");
        host.Wait(3);

        Assert.Equal(300, Coins());
        // Collecting reschedules notifications: all are cancelled and a new one is sent.
        Assert.Contains("[notification] cancel all", Headless.Lines);
        Assert.Contains(Headless.Lines, line => line.StartsWith("[notification] send"));
        // The timer restarts just under four hours, so it reads 03:59: followed by seconds.
        Assert.StartsWith("03:59:", Text("harvestTimer"));
        Assert.Throws<ArgumentException>(() => host.Find("OnClickHarvestButton"));
    }

    [Fact]
    public void APassedChallengeRowPaysItsRewardInTheHubAndOpensTheNextRow()
    {
        // Starting from 1000 stored coins, the start popup shows a 100 coin entry and playing
        // leaves 900.
        Boot(host, dataFolder, "ChunkManager", FirstHouseFinished, "LevelManager", Levels(Range(1, 9)), "ConsumableInventory", Inventory(1000));
        OpenChallenge(1, "Row(Clone)#5/content/ChallengeLevelNode(Clone)");
        host.Find("Popup_ChallengeLevelStart(Clone)/hardness#1");
        Assert.Equal("100", Text("Popup_ChallengeLevelStart(Clone)/coinText"));
        host.Tap("OnClickPlay");
        host.Wait(6);
        Assert.Equal(900, Coins());
        // These moves clear this level's shipped layout; the row reward of 200 is paid only on
        // ClickOk in the hub.
        WinChallenge("7 d 4 d 4 d 4 1 d 2 d t");
        int coins = Coins();
        host.Tap("ClickOk");
        Assert.Equal(coins + 200, Coins());
        var rows = ServiceLocator.Find<PyramidManager>().GetPyramidDataById(1).rowData;
        Assert.True(rows[0].isFinished);
        Assert.True(rows[1].isUnlocked);

        // Both pyramids have presenters, and paging right shows a message containing the word the
        // test checks.
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<PyramidPresenter>().Length);
        host.Tap("OnClickRightButton");
        Assert.Contains("خانه", Text("messageText"));
    }

    [Fact]
    public void APassedPyramidPaysItsRewardAndRaisesTheHarvest()
    {
        string rows = string.Join(",", Range(1, 5).Select(row => "{'index':" + row + ",'isUnlocked':true,'isFinished':" + (row < 5 ? "true" : "false") + "}"));
        // Replace matches only the end of house 2, since house 1 ends with isFinished, so both
        // houses become finished; levels 1 to 16 and 201 to 214 are won and 215 only unlocked,
        // while pyramid 2 has rows 1 to 4 finished and row 5 open.
        Boot(host, dataFolder, "ChunkManager", FirstHouseFinished.Replace("'isOpened':true}", "'isOpened':true,'isPassed':true,'isFinished':true}"),
            "LevelManager", Levels(Range(1, 16).Concat(Range(201, 214)).ToArray(), "{'id':215,'isUnlocked':true}"),
            "PyramidManager", "{'pyramids':[{'id':2,'isUnlocked':true,'rowData':[" + rows + "]}]}", "ConsumableInventory", Inventory(1000));
        OpenChallenge(2, "Row(Clone)#1/content/ChallengeLevelNode(Clone)");
        host.Tap("OnClickPlay");
        host.Wait(6);
        WinChallenge("5 d 6 d 6 d 5 1 d 2 d 1 d 2 t");
        var harvestManager = ServiceLocator.Find<HarvestManager>();
        int coins = Coins();
        int harvest = harvestManager.CurrentHarvestAmount();

        // Winning the last open row finishes pyramid 2: ClickOk pays 750 and raises the harvest
        // amount by 50.
        host.Tap("ClickOk");
        Assert.Equal(coins + 750, Coins());
        Assert.True(ServiceLocator.Find<PyramidManager>().GetPyramidDataById(2).isFinished);
        Assert.Equal(harvest + 50, harvestManager.CurrentHarvestAmount());
    }

    [Fact]
    public void AChallengeWithoutCoinsOpensTheShopAndAFreeEntryPlaysIt()
    {
        // No inventory is stored, so the player has no coins for the entry.
        Boot(host, dataFolder, "ChunkManager", FirstHouseFinished, "LevelManager", Levels(Range(1, 9)));
        OpenChallenge(1, "Row(Clone)#5/content/ChallengeLevelNode(Clone)");

        host.Tap("OnClickPlay");
        // Without coins, Play opens the shop on top of the still-open start popup and logs a
        // message.
        Assert.NotNull(Popup<Popup_Shop>());
        Assert.NotNull(Popup<Popup_ChallengeLevelStart>());
        Assert.Contains("[message] سکه کافی ندارید.", Headless.Lines);

        var inventory = ServiceLocator.Find<ConsumableInventory>();
        inventory.Add(new ConsumableLevelEntry());
        // A free level entry in stock is spent instead of coins, dropping to 0, and the game scene
        // loads.
        host.Tap("OnClickPlay");
        host.Wait(6);
        Assert.Equal(0, inventory.GetStockNumber(new ConsumableLevelEntry()));
        Assert.NotNull(host.Find<GamePresenter>());
    }
}
