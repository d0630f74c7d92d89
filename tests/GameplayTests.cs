/*
 * Deals small hand-built layouts into the Game scene and checks rules of play: which ranks play on
 * the target, bombs, undo, linked deck draws, the second dealer, streak rewards and challenge
 * missions. Card, Deck and Level build a LevelConfig in memory, and Play boots the game, makes
 * that level current and loads the scene so it deals those cards. Tap clicks a card presenter
 * directly and waits for the move to settle. InTableau asks the GameController whether a card is
 * still on the board, which is how most tests tell a played card from a refused one.
 */
using System.IO;
using System.Linq;
using Host;
using Norbevex.Foundation.Base;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static TestGame;

/// <summary>
/// The rules of play on small layouts of known cards, dealt in the game scene in place of a level
/// of the game's data, as the tutorial utility deals its levels.
/// </summary>
public class GameplayTests
{
    private readonly GameHost host = new GameHost();
    private GamePresenter game;
    private GameController gameController;

    private static LevelConfig.CardEditorData Card(int id, int rank, CardConfig.Suit suit, string type = nameof(NormalCard))
    {
        // Cards are spaced 2 units apart on x by id, so no two share a position.
        return new LevelConfig.CardEditorData {id = id, position = new Vector3(2 * id, 0, 0), rank = rank, suit = suit, type = type};
    }

    /// <summary>
    /// Level 4 of the first house, or the first challenge of its pyramid, with these cards; the
    /// deck's first card is the first target.
    /// </summary>
    private static LevelConfig Level(bool isChallengeLevel, LevelConfig.CardEditorData[] deck, params LevelConfig.CardEditorData[] tableau)
    {
        // A challenge level gets id 101 and index 1, a house level id 4 and index 4; both sit in
        // chunk 1 and pyramid 1.
        return new LevelConfig
        {
            id = isChallengeLevel ? 101 : 4,
            chunkId = 1,
            levelIndex = isChallengeLevel ? 1 : 4,
            isChallengeLevel = isChallengeLevel,
            pyramidId = 1,
            drawPileCards = deck.ToList(),
            cardPriorities = tableau.ToList()
        };
    }

    private static LevelConfig.CardEditorData[] Deck(params int[] ranks)
    {
        // Deck cards take ids from 101 up in order, all clubs, so the starting target has id 101
        // and tableau ids from 1 never clash with them.
        return ranks.Select((rank, i) => Card(101 + i, rank, CardConfig.Suit.Clubs)).ToArray();
    }

    private void Play(LevelConfig level)
    {
        Boot(host, Directory.CreateTempSubdirectory().FullName);
        // Chunk, pyramid and level must be set before the scene loads, since the scene deals
        // whatever level is current when it starts.
        ServiceLocator.Find<ChunkManager>().SetCurrentChunk(level.chunkId);
        ServiceLocator.Find<PyramidManager>().SetCurrentPyramid(level.pyramidId);
        ServiceLocator.Find<LevelManager>().SetCurrentLevelByConfig(level);
        SceneManager.LoadScene("Game");
        host.Wait(5);
        game = host.Find<GamePresenter>();
        gameController = ServiceLocator.Find<GameController>();
    }

    private void Tap(int cardId)
    {
        // The click goes straight to the presenter with a null pointer event, skipping input
        // raycasts; the 4 s wait lets the move finish before the next check.
        game.GetCardPresenterOf(cardId).OnPointerClick(null);
        host.Wait(4);
    }

    private bool InTableau(int cardId)
    {
        return gameController.TableauCards().Any(card => card.id == cardId);
    }

    [Fact]
    public void ACardPlaysOneRankFromTheTargetWrappingKingToAceOnEitherRankOfABigCardAndAnyOnAWild()
    {
        Play(Level(false, Deck(13, 12, 3),
            Card(1, 1, CardConfig.Suit.Spades),
            Card(2, 5, CardConfig.Suit.Hearts),
            Card(3, 1, CardConfig.Suit.Spades, nameof(BigCard)),
            Card(4, 7, CardConfig.Suit.Diamonds)));

        // With a king target, the 5 is not adjacent and stays, while the ace plays because king
        // wraps to ace.
        Tap(2);
        Assert.True(InTableau(2));
        Tap(1);
        Assert.False(InTableau(1));

        gameController.DiscardTheTopCardFromDeck();
        host.Wait(4);
        Assert.Equal(12, gameController.TargetCard.rank);
        // Ranks 1 and 13: only the second is next to the queen.
        Tap(3);
        Assert.False(InTableau(3));

        // A wild card must be in stock before game.WildCard() can use it; afterwards the 7 plays
        // though it is not next to the queen, and the 5 is still on the board.
        ServiceLocator.Find<ConsumableInventory>().Add(new ConsumableWildCard());
        game.WildCard();
        host.Wait(4);
        Tap(4);
        Assert.False(InTableau(4));
        Assert.True(InTableau(2));
    }

    [Fact]
    public void ABombEndsTheGameWhenItsCounterReachesZero()
    {
        var bomb = Card(1, 5, CardConfig.Suit.Hearts, nameof(BombCard));
        bomb.counter = 2;
        Play(Level(false, Deck(13, 2, 3), bomb, Card(2, 9, CardConfig.Suit.Spades)));
        var bombCard = (BombCard)gameController.TableauCards().First(card => card.id == 1);

        // Deck 13, 2, 3: each discard lowers the bomb's counter by one, from 2 to 1 and then to 0,
        // and only reaching 0 opens the lose popup; no tableau card is played.
        gameController.DiscardTheTopCardFromDeck();
        host.Wait(4);
        Assert.Equal(1, bombCard.counter);
        Assert.False(IsOpen<Popup_Lose>());

        gameController.DiscardTheTopCardFromDeck();
        host.Wait(4);
        Assert.Equal(0, bombCard.counter);
        Assert.True(IsOpen<Popup_Lose>());
    }

    [Fact]
    public void UndoPutsBackTheDiscardAndCoversTheCardItUncovered()
    {
        var top = Card(2, 8, CardConfig.Suit.Hearts);
        top.hides.Add(1);
        // Card 2, an 8, covers card 1; the 7 target lets the 8 play, which turns card 1 face up.
        Play(Level(false, Deck(7, 10), Card(1, 3, CardConfig.Suit.Clubs), top));
        var covered = gameController.TableauCards().First(card => card.id == 1);
        Tap(2);
        Assert.True(covered.IsFacedUp);

        ServiceLocator.Find<ConsumableInventory>().Add(new ConsumableUndo());
        game.Undo();
        host.Wait(4);

        Assert.True(InTableau(2));
        Assert.False(covered.IsFacedUp);
        // Undo must also restore the earlier target, the first deck card with id 101.
        Assert.Equal(101, gameController.TargetCard.id);
    }

    [Fact]
    public void ADeckDrawAfterALinkedFirstTargetPlaysOnTheTableau()
    {
        // No deck cards are listed, so the three draws come from drawPileNumber and the linking
        // settings rather than from fixed cards.
        var level = Level(false, new LevelConfig.CardEditorData[0], Card(1, 5, CardConfig.Suit.Hearts));
        level.drawPileNumber = 3;
        level.isDrawCardsLinked = true;
        // Unlinked cards weigh nothing, so each deck draw is a 4 or a 6.
        level.unlinkedFactor = 0;
        Play(level);

        gameController.DiscardTheTopCardFromDeck();
        host.Wait(4);
        Assert.Contains(gameController.TargetCard.rank, new[] {4, 6});
    }

    [Fact]
    public void TheSecondDealerDealsPastAFullPassAndKeepsTheFaceUpTableau()
    {
        var top = Card(2, 8, CardConfig.Suit.Hearts);
        top.hides.Add(1);
        Play(Level(false, Deck(7, 10), Card(1, 3, CardConfig.Suit.Clubs), top));
        var dealer = game.gameObject.AddComponent<Dealer_DA_2>();
        // The dealer gets all 52 card configs by index; 52 deck draws after the tableau draw take
        // it through a whole pass before the tap checks it still tracks card 1, uncovered by
        // playing card 2, as face up.
        dealer.cardConfigs = Enumerable.Range(0, 52).Select(i => game.cardConfigController.Find(i)).ToList();
        dealer.Init(gameController);

        dealer.DrawForTableau();
        for (var i = 0; i < 52; i++)
        {
            dealer.DrawForDeck();
        }

        Tap(2);
        Assert.Contains(dealer.tableauFacedUpCards, card => card.id == 1);
    }

    /// <summary>
    /// From a king, cards 1 to 6 in turn make a streak as long as the cards tapped.
    /// </summary>
    private void PlayStreak(string streakReward, int length)
    {
        // Tableau ids equal their ranks, so tapping ids 1 up to length plays an ascending run from
        // the king target, each card one rank above the last.
        var level = Level(false, Deck(13, 9, 10), Enumerable.Range(1, 6).Select(rank => Card(rank, rank, CardConfig.Suit.Hearts)).ToArray());
        level.streakReward = streakReward;
        Play(level);
        for (var id = 1; id <= length; id++)
        {
            Tap(id);
        }
    }

    [Fact]
    public void AStreakOfFourAddsACardToTheDeck()
    {
        PlayStreak(nameof(StreakReward_4_1xCard), 3);
        // Three taps leave 2 deck cards; the fourth tap completes the streak and raises the deck
        // to 3.
        Assert.Equal(2, gameController.DeckCards().Count);

        Tap(4);
        Assert.Equal(3, gameController.DeckCards().Count);
    }

    [Fact]
    public void AStreakOfFivePaysTheCoinRewardOnTopOfTheMatch()
    {
        PlayStreak(nameof(StreakReward_5_Coin), 4);
        var inventory = ServiceLocator.Find<ConsumableInventory>();
        var coins = inventory.GetStockNumber(new ConsumableCoin());
        var chunk = ServiceLocator.Find<ChunkManager>().CurrentChunk().config;

        Tap(5);
        // The match pays the fifth entry of tableauCreditSequence, or its last if the list is
        // shorter; the streak adds ceil(100 × chunkModifier), for example 125 for a modifier of
        // 1.25.
        var matchCredit = chunk.tableauCreditSequence[Mathf.Min(5, chunk.tableauCreditSequence.Count) - 1];
        Assert.Equal(coins + matchCredit + Mathf.CeilToInt(100 * chunk.chunkModifier), inventory.GetStockNumber(new ConsumableCoin()));
    }

    [Fact]
    public void AStreakOfSixAddsAWildCardToTheDeck()
    {
        PlayStreak(nameof(StreakReward_6_WildCard), 5);
        // No wild card is in the deck before the sixth tap, so one found after it comes from the
        // streak reward.
        Assert.DoesNotContain(gameController.DeckCards(), card => card is WildCard);

        Tap(6);
        Assert.Contains(gameController.DeckCards(), card => card is WildCard);
    }

    /// <summary>
    /// A red card and then a black one, on a board of cards 1 to 3 of the given suits.
    /// </summary>
    private void PlayMission(CardConfig.Suit suit1, CardConfig.Suit suit2, CardConfig.Suit suit3)
    {
        // Deck 13 then 9: from the king, tapping ranks 1, 2 and 3 clears the board, while the
        // mission asks for a red card and then a black one.
        var level = Level(true, Deck(13, 9), Card(1, 1, suit1), Card(2, 2, suit2), Card(3, 3, suit3));
        level.mission.Add(new LevelConfig.MissionStepEditorData {condition = LevelConfig.MissionCondition.Color, color = CardConfig.Color.Red});
        level.mission.Add(new LevelConfig.MissionStepEditorData {condition = LevelConfig.MissionCondition.Color, color = CardConfig.Color.Black});
        Play(level);
        Tap(1);
        Tap(2);
        Tap(3);
        host.Wait(5);
    }

    [Fact]
    public void ClearingTheBoardWithoutTheMissionLosesTheChallenge()
    {
        // Spades, hearts, hearts: the black card comes first and no black follows a red, so the
        // mission is unmet though the board is cleared.
        PlayMission(CardConfig.Suit.Spades, CardConfig.Suit.Hearts, CardConfig.Suit.Hearts);
        Assert.True(IsOpen<Popup_ChallengeLose>());
        Assert.False(IsOpen<Popup_ChallengeWin>());
    }
}
