using System;
using System.Linq;
using Norbevex.Foundation.Base;
using Xunit;
using static TestGame;

/// <summary>
/// The special cards and level variants, each on its level of the game's data; the hints; the
/// streaks. A card is matched by making a free wild card the target first.
/// </summary>
public partial class LevelTests
{
    /// <summary>
    /// The level as the data has it, or as changed here before it is dealt.
    /// </summary>
    private void PlayLevel(int id, Action<LevelConfig> change = null)
    {
        Boot();
        var config = ServiceLocator.Find<LevelManager>().GetLevelDataById(id).config;
        change?.Invoke(config);
        ServiceLocator.Find<ChunkManager>().SetCurrentChunk(config.chunkId);
        Play(id);
    }

    private void Match(Card card)
    {
        inventory.Add(new ConsumableWildCard());
        Press("WildCard");
        Tap(card);
    }

    private Card Card(int id)
    {
        return gameController.TableauCards().FirstOrDefault(card => card.id == id);
    }

    private void Undo()
    {
        inventory.Add(new ConsumableUndo());
        Press("Undo");
    }

    /// <summary>
    /// Stage 1 of level 11: two ladder cards under three others; stage 2: seven cards.
    /// </summary>
    [Fact]
    public void ClearingTheLadderCardsDealsTheNextStageAndOnlyTheLastStageWins()
    {
        PlayLevel(11);
        while (Card(1) != null || Card(2) != null)
            Match(gameController.TableauCards().First(card => card.IsFacedUp));

        Assert.Equal(Enumerable.Range(11, 7), gameController.TableauCards().Select(card => card.id).OrderBy(id => id));
        Assert.Equal(7, game.tableau.childCount);
        Assert.False(IsOpen<Popup_Win>());
        WinWithWildCards();
        Assert.True(IsOpen<Popup_Win>());
    }

    [Fact]
    public void ABombCountsDownOnEveryMoveAndUndoWindsItBack()
    {
        PlayLevel(6);
        var bomb = (BombCard)Card(5);

        Draw();
        Assert.Equal(19, bomb.counter);
        Undo();
        Assert.Equal(20, bomb.counter);
    }

    [Fact]
    public void AFaceUpValueChangerStepsItsRankOnEveryMoveAndUndoStepsItBack()
    {
        PlayLevel(7);
        var down = Card(6);
        int rank = down.rank;

        Draw();
        Assert.Equal(rank == 1 ? 13 : rank - 1, down.rank);
        Undo();
        Assert.Equal(rank, down.rank);
    }

    /// <summary>
    /// Level 8: the purple X (3 cards) lies under cards 5 and 6.
    /// </summary>
    [Fact]
    public void APurpleXTurnedUpLeavesTheBoardForThreeDeckCardsAndUndoPutsItBack()
    {
        PlayLevel(8);
        int deck = gameController.DeckCards().Count;
        Match(Card(5));
        Match(Card(6));
        host.Wait(5);

        Assert.Null(Card(2));
        Assert.Equal(deck + 3, gameController.DeckCards().Count);
        Undo();
        Assert.False(Card(2).IsFacedUp);
        Assert.Equal(deck, gameController.DeckCards().Count);
    }

    /// <summary>
    /// Level 9: cards 3 and 5 carry the flowers of bird 6.
    /// </summary>
    [Fact]
    public void TheBirdFliesOutWithItsLastFlowerAndUndoBringsItBack()
    {
        PlayLevel(9);
        Match(Card(3));
        Assert.NotNull(Card(6));

        Match(Card(5));
        Assert.Null(Card(6));
        Undo();
        Assert.NotNull(Card(6));
    }

    /// <summary>
    /// Level 10: slots 4 and 6.
    /// </summary>
    [Fact]
    public void TheButterflyBlocksItsCardUntilTheOtherSlotIsCleared()
    {
        PlayLevel(10);
        var perch = new[] { Card(4), Card(6) }.Single(card => game.GetCardPresenterOf(card.id).transform.position.x == game.butterflyController.butterflySkeleton.transform.position.x);
        Match(perch);
        Assert.NotNull(Card(perch.id));

        // Undoing the clear brings the butterfly back onto its card.
        Match(Card(10 - perch.id));
        Undo();
        Match(perch);
        Assert.NotNull(Card(perch.id));

        // Gone, it stays gone through three draws and their undos.
        Match(Card(10 - perch.id));
        for (int i = 0; i < 3; i++)
            Draw();
        for (int i = 0; i < 3; i++)
            Undo();
        Match(perch);
        Assert.Null(Card(perch.id));
    }

    /// <summary>
    /// Level 12: cards 4 and 7 are roped.
    /// </summary>
    [Fact]
    public void ARopedPairLeavesTogether()
    {
        PlayLevel(12);
        Match(Card(7));

        Assert.Null(Card(4));
        Assert.Equal(5, gameController.TableauCards().Count);
    }

    /// <summary>
    /// Level 13: a cloud right of x = 1 covers cards 6 and 7; card 4 is the 7 of hearts its lock
    /// asks for.
    /// </summary>
    [Fact]
    public void CardsUnderALockCloudDoNotPlayUntilItsLockIsOpened()
    {
        PlayLevel(13);
        Match(Card(6));
        Assert.NotNull(Card(6));

        Tap(Card(4));
        Match(Card(6));
        Assert.Null(Card(6));
    }

    [Fact]
    public void OneUndoTakesBackTheCardThatOpenedALock()
    {
        PlayLevel(13);
        Match(Card(4));

        Undo();
        Assert.NotNull(Card(4));
    }

    /// <summary>
    /// Level 13 with a second cloud like the first and card 5 a second 7 of hearts.
    /// </summary>
    [Fact]
    public void TwoCloudsAskingForTheSameCardOpenOneForEachCard()
    {
        PlayLevel(13, config =>
        {
            var cloud = config.lockCloudConfig[0];
            config.lockCloudConfig.Add(new LockCloudConfig { cloudDirection = cloud.cloudDirection, lockPosX = cloud.lockPosX, locks = cloud.locks });
            var five = config.cardPriorities.Single(card => card.id == 5);
            five.rank = 7;
            five.suit = CardConfig.Suit.Hearts;
        });
        Match(Card(4));
        Match(Card(5));

        Match(Card(6));
        Assert.Null(Card(6));
    }

    /// <summary>
    /// Level 14: columns of two cards, the first (cards 1 and 2) at the left edge.
    /// </summary>
    [Fact]
    public void ClearingTheLeftmostColumnScrollsTheNextIntoItsPlace()
    {
        PlayLevel(14);
        float firstColumn = game.GetCardPresenterOf(1).transform.position.x;
        Match(Card(2));
        Match(Card(1));

        Assert.Equal(firstColumn, game.GetCardPresenterOf(3).transform.position.x, 3);
    }

    [Fact]
    public void AfterThreeIdleSecondsThePointerShowsAPlayableCardOrTheDeckWhenNoneIsAndAnyCardOnAWildCard()
    {
        PlayLevel(4);
        var pointer = host.Find<InGameHinter>().pointer;
        host.Wait(3);
        Assert.True(pointer.activeSelf);
        Assert.Equal(gameController.GetMatchCardPresenter().transform.position, pointer.transform.position);

        Tap(gameController.DeckCards()[0], 1);
        Assert.False(pointer.activeSelf);
        while (gameController.IsMatchAvailable())
            Tap(gameController.GetMatchCardPresenter().card);
        host.Wait(3.1f);
        Assert.True(pointer.activeSelf);
        Assert.Equal(gameController.GetDeckTransform().position, pointer.transform.position);

        // Any card plays on a wild card.
        inventory.Add(new ConsumableWildCard());
        Press("WildCard");
        host.Wait(1);
        Assert.True(gameController.IsMatchAvailable());
        Assert.Equal(gameController.GetMatchCardPresenter().transform.position, pointer.transform.position);
    }

    /// <summary>
    /// Level 16 gives three deck cards for a streak of five.
    /// </summary>
    [Fact]
    public void FiveMatchesInARowAddThreeDeckCardsAndADrawStartsTheStreakOver()
    {
        PlayLevel(16);
        for (int i = 0; i < 4; i++)
            Match(gameController.TableauCards().First(card => card.IsFacedUp));
        Draw();
        int deck = gameController.DeckCards().Count;

        for (int i = 0; i < 4; i++)
            Match(gameController.TableauCards().First(card => card.IsFacedUp));
        Assert.Equal(deck, gameController.DeckCards().Count);
        Match(gameController.TableauCards().First(card => card.IsFacedUp));
        Assert.Equal(deck + 3, gameController.DeckCards().Count);
    }

    /// <summary>
    /// Level 16: ten matches in a row, each card a rank above the last, after one wild card.
    /// </summary>
    [Fact]
    public void UndoingTwoStreaksOfFiveTakesBothRewardsOutOfTheDeck()
    {
        PlayLevel(16);
        inventory.Add(new ConsumableWildCard());
        Press("WildCard");
        var deck = gameController.DeckCards();
        for (int rank = 1; rank <= 10; rank++)
        {
            var card = gameController.tableauController.FacedUpCards().First();
            card.rank = rank;
            Tap(card);
        }
        Assert.Equal(deck.Count + 6, gameController.DeckCards().Count);

        for (int i = 0; i < 10; i++)
            Undo();
        Assert.Equal(deck, gameController.DeckCards());
    }
}
