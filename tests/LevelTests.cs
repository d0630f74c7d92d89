using System;
using System.IO;
using System.Linq;
using Host;
using Norbevex.Foundation.Base;
using Raltevo.Gameplay.Events;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static TestGame;

/// <summary>
/// Playing a level of the game's data and its boosters: undo, wild card, more cards, end game, and
/// the win. Undo and more cards cost half their chunk price (40 in the first house) times one more
/// than the purchases made so far.
/// </summary>
public partial class LevelTests
{
    private readonly GameHost host = new GameHost();
    private readonly EventRecorder recorder = new EventRecorder();
    private GamePresenter game;
    private GameController gameController;
    private ConsumableInventory inventory;

    /// <summary>
    /// A new player who took the daily reward a moment ago, on the map, once the special offer it
    /// opens is closed, and who has heard the first house's story.
    /// </summary>
    private void Boot()
    {
        TestGame.Boot(host, Directory.CreateTempSubdirectory().FullName,
            "DailyRewardManager", DailyRewardTaken());
        host.Tap("OnTapCloseButton");
        ServiceLocator.Find<ChunkManager>().ChunkOpen(1);
        inventory = ServiceLocator.Find<ConsumableInventory>();
    }

    /// <summary>
    /// The game scene of the current level, once its cards are dealt and the first target is drawn.
    /// </summary>
    private void Start()
    {
        host.Wait(5);
        game = host.Find<GamePresenter>();
        gameController = ServiceLocator.Find<GameController>();
        ServiceLocator.Find<EventManager>().Register(recorder);
    }

    /// <summary>
    /// Level id of the first house, started without its tutorial, with coins to spend.
    /// </summary>
    private void Play(int id, int coins = 0)
    {
        ServiceLocator.Find<LevelManager>().SetCurrentLevel(id);
        inventory.Add(new ConsumableCoin(), coins);
        SceneManager.LoadScene("Game");
        Start();
    }

    private void Tap(Card card, float seconds = 3)
    {
        game.GetCardPresenterOf(card.id).OnPointerClick(null);
        host.Wait(seconds);
    }

    private void Draw()
    {
        Tap(gameController.DeckCards()[0]);
    }

    private void DrawAll()
    {
        while (gameController.DeckCards().Count > 0)
            Draw();
    }

    private void Press(string button)
    {
        host.Tap(button);
        host.Wait(3);
    }

    /// <summary>
    /// Every face-up card tapped in turn: those that do not play stay.
    /// </summary>
    private void TapFaceUpCards()
    {
        foreach (var card in gameController.TableauCards().Where(card => card.IsFacedUp).ToList())
            Tap(card);
    }

    /// <summary>
    /// Plays what plays, and a free wild card when nothing does, until the board is clear.
    /// </summary>
    private void WinWithWildCards()
    {
        while (gameController.TableauCards().Count > 0)
        {
            int left = gameController.TableauCards().Count;
            TapFaceUpCards();
            if (gameController.TableauCards().Count == left)
            {
                inventory.Add(new ConsumableWildCard());
                Press("WildCard");
            }
        }
        host.Wait(5);
    }

    private int MatchCredits()
    {
        return recorder.events.OfType<CardMatchScoreAppliedEvent>().Sum(match => match.tableauCredit);
    }

    /// <summary>
    /// The first level: 9♥ is the target, 10♠ J♥ 5♣ lie face up over Q♦ and 6♠; the deck holds
    /// 4♦ 7♣ 2♠ 8♦ K♣.
    /// </summary>
    [Fact]
    public void ThePlayerClearsTheFirstLevelOneRankAtATimeAndTheCardsLeftInTheDeckPayOut()
    {
        Boot();
        inventory.Add(new ConsumableCoin(), 100);
        host.Tap("MapPortion1(Clone)/nodes/LevelNodeIcon#1");
        host.Wait(1);
        host.Tap("OnClickPlay");
        host.Wait(3);
        Start();
        Assert.Contains("discardPile\n    Card(Clone) card Art/Cards/9 of Hearts", host.Screen());
        int coins = Coins();

        // 5♣ is no neighbour of 9♥; Q♦ is face down under J♥.
        Press("tableau/Card(Clone)#5");
        Press("tableau/Card(Clone)#1");
        Assert.Equal(5, gameController.TableauCards().Count);
        Press("tableau/Card(Clone)#3");
        Assert.Equal(coins + 5, Coins());
        // J♥ uncovers Q♦; after it the deck's 4♦ takes 5♣, which uncovers 6♠.
        Press("tableau/Card(Clone)#3");
        Assert.Contains("tableau\n    Card(Clone)#1 card Art/Cards/Queen of Diamonds", host.Screen());
        Press("tableau/Card(Clone)#1");
        Press("drawPile/Card(Clone)#1");
        Press("tableau/Card(Clone)#2");
        Press("tableau/Card(Clone)");
        host.Wait(5);

        Assert.True(IsOpen<Popup_Win>());
        // Five matches paid 5, 10, 15, then 5, 10 after the draw; the win pays them again with
        // the four deck cards left (10, 20, 20, 20) and the entry price of 100.
        Assert.Equal("215", Text("coinsWon"));
        Assert.Equal(coins + 45 + 215, Coins());
    }

    private string DealOfLevelFour()
    {
        Play(4);
        return string.Join(" ", gameController.TableauCards().Append(gameController.TargetCard).Select(card => card.rank + "" + card.suit));
    }

    [Fact]
    public void TheSameLevelAndRoundDealTheSameCardsAndTheNextRoundOthers()
    {
        Boot();
        string firstRound = DealOfLevelFour();
        Boot();
        Assert.Equal(firstRound, DealOfLevelFour());
        Assert.NotEqual(firstRound, DealOfLevelFour());
    }

    [Fact]
    public void DrawingWhileACardPlaysShakesItAndDrawingWithNothingLeftToPlayRaisesNoMove()
    {
        Boot();
        Play(1);
        var tenOfSpades = game.GetCardPresenterOf(3);

        Tap(gameController.DeckCards()[0], 0.3f);
        Assert.True(tenOfSpades.transform.localScale.x > 1);
        host.Wait(3);
        Assert.Equal(4, gameController.TargetCard.rank);
        Assert.DoesNotContain(recorder.events, evt => evt is NoMoveAvailableGameEvent);

        Draw();
        Assert.Equal(7, gameController.TargetCard.rank);
        Assert.Contains(recorder.events, evt => evt is NoMoveAvailableGameEvent);
    }

    [Fact]
    public void UndoTakesBackADrawForAFreeUndoThenForCoinsAtARisingPriceAndWithNothingToUndoDoesNothing()
    {
        Boot();
        Play(4, 100);
        inventory.Add(new ConsumableUndo());
        var target = gameController.TargetCard;
        foreach (int coins in new[] { 100, 80, 40 })
        {
            Draw();
            Press("Undo");
            Assert.Equal(target, gameController.TargetCard);
            Assert.Equal(9, gameController.DeckCards().Count);
            Assert.Equal(coins, Coins());
        }
        Assert.Equal(0, inventory.GetStockNumber(new ConsumableUndo()));

        Press("Undo");
        Assert.Equal(40, Coins());
    }

    [Fact]
    public void AWildCardBoughtWithCoinsBecomesTheTargetAndLeavesNothingToUndo()
    {
        Boot();
        Play(4, 100);
        Draw();

        // At the house's flat price of 60.
        Press("WildCard");
        Assert.IsType<WildCard>(gameController.TargetCard);
        Assert.Equal(40, Coins());

        Press("Undo");
        Assert.IsType<WildCard>(gameController.TargetCard);
        Assert.Equal(40, Coins());
    }

    [Fact]
    public void MoreCardsDealsFiveCardsForAFreeTokenFirstThenForCoinsAtARisingPrice()
    {
        Boot();
        Play(4, 100);
        inventory.Add(new ConsumableMoreCards());
        foreach (int coins in new[] { 100, 80, 40 })
        {
            DrawAll();
            Press("MoreCards");
            Assert.Equal(5, gameController.DeckCards().Count);
            Assert.Equal(coins, Coins());
        }

        // A second tap before the button has slid away buys five more.
        inventory.Add(new ConsumableMoreCards(), 2);
        DrawAll();
        host.Tap("MoreCards");
        Press("MoreCards");
        Assert.Equal(10, gameController.DeckCards().Count);
        Assert.Equal(10, game.drawPile.childCount);
    }

    /// <summary>
    /// While the deck has cards the game keeps both buttons slid below the screen.
    /// </summary>
    [Fact]
    public void MoreCardsAndEndGameShowOnlyOnceTheDeckIsEmptyAndTakeOneTap()
    {
        Boot();
        Play(4, 100);
        Assert.Throws<ArgumentException>(() => host.Tap("MoreCards"));
        Assert.Throws<ArgumentException>(() => host.Tap("EndGame"));

        DrawAll();
        Press("MoreCards");
        Assert.Equal(5, gameController.DeckCards().Count);
        Assert.Throws<ArgumentException>(() => host.Tap("MoreCards"));
        Assert.Throws<ArgumentException>(() => host.Tap("EndGame"));

        DrawAll();
        Press("EndGame");
        Assert.Throws<ArgumentException>(() => host.Tap("EndGame"));
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Popup_Lose>());
    }

    [Fact]
    public void WithTooFewCoinsUndoWildCardAndMoreCardsOpenTheShopAndChangeNothing()
    {
        Boot();
        Play(4);
        DrawAll();
        var target = gameController.TargetCard;

        Press("Undo");
        Press("WildCard");
        Press("MoreCards");

        Assert.True(IsOpen<Popup_Shop>());
        Assert.Equal(3, Headless.Lines.Count(line => line == "[message] سکه کافی ندارید."));
        Assert.Equal(target, gameController.TargetCard);
        Assert.Empty(gameController.DeckCards());
    }

    [Fact]
    public void EndGamePaysTheMatchCreditsDoubledByATokenAndRetryOpensTheLevelAgain()
    {
        Boot();
        Play(4);
        inventory.Add(new ConsumableDoubleCredit());
        TapFaceUpCards();
        int credits = MatchCredits();
        Assert.True(credits > 0);

        DrawAll();
        Press("EndGame");
        Assert.True(IsOpen<Popup_Lose>());
        Assert.Equal(credits + 2 * credits, Coins());
        Assert.Equal(0, inventory.GetStockNumber(new ConsumableDoubleCredit()));
        Assert.False(Popup<Popup_Lose>().nextLevelButton.activeSelf);

        Press("RetryGame");
        host.Wait(5);
        Assert.Equal("MapSaga", Scene());
        Assert.Equal("4", Text("Popup_LevelStart(Clone)/levelIndexLable"));
    }

    [Fact]
    public void OnceTheNextLevelIsOpenTheLosePopupLeadsToIt()
    {
        Boot();
        Play(2);
        ServiceLocator.Find<LevelManager>().GetLevelDataById(3).isUnlocked = true;
        DrawAll();
        Press("EndGame");

        Press("NextLevel");
        host.Wait(5);
        Assert.Equal("3", Text("Popup_LevelStart(Clone)/levelIndexLable"));
    }

    [Fact]
    public void AWinSavesItsStarsPaysTheWinDoubledByATokenAndNextLevelOpensTheUnlockedNextLevel()
    {
        Boot();
        Play(2);
        inventory.Add(new ConsumableDoubleCredit());
        WinWithWildCards();

        Assert.True(IsOpen<Popup_Win>());
        var levelManager = ServiceLocator.Find<LevelManager>();
        Assert.Equal(game.hudStarBar.EarnedStar, levelManager.GetLevelDataById(2).maxStar);
        Assert.True(levelManager.GetLevelDataById(3).isUnlocked);
        int win = Mathf.CeilToInt(game.rewardController.WinReward());
        Assert.Equal(2 * win, int.Parse(Text("coinsWon")));
        Assert.Equal(MatchCredits() + 2 * win, Coins());
        Assert.Equal(0, inventory.GetStockNumber(new ConsumableDoubleCredit()));

        Press("NextLevel");
        host.Wait(5);
        Assert.Equal("3", Text("Popup_LevelStart(Clone)/levelIndexLable"));
    }

    [Fact]
    public void WinningTheLastLevelOfAHousePassesTheHouse()
    {
        Boot();
        Play(8);
        WinWithWildCards();

        Assert.True(ServiceLocator.Find<ChunkManager>().GetChunkDataById(1).isPassed);
        Assert.False(ServiceLocator.Find<LevelManager>().GetLevelDataById(9).isUnlocked);
    }

    /// <summary>
    /// An entry of 100 puts the thresholds at 10, 20 and 30 points; a star needs more than its own.
    /// </summary>
    [Fact]
    public void TheStarBarGivesOneStarUpToTwiceTheFirstThresholdAndEachMoreOnlyPastItsOwn()
    {
        Boot();
        Play(4);
        var bar = game.hudStarBar;

        int[] stars = new[] { 20, 1, 9, 1 }.Select(points => { bar.AddPoint(points); return bar.EarnedStar; }).ToArray();

        Assert.Equal(new[] { 1, 2, 2, 3 }, stars);
    }
}
