/*
 * Runs the rules of one solitaire round built from three piles: a draw deck kept in a deque whose
 * front is the top card, a discard stack whose top is the target card, and the tableau owned by
 * TableauController. Init builds the tableau and the deck, and Start then flips the first deck
 * card onto the discard pile. After that, clicks on deck cards go to DiscardFromDeck and clicks on
 * tableau cards go to TryMoveToDiscardPile; a tableau card can be discarded when its rank is one
 * step from the target or the target is wild. movingCount is raised before each presenter
 * animation and lowered in its completion callback, and deck clicks, bird undo and the win check
 * do nothing while it is above zero. Each move records an undo entry that the Undo methods
 * reverse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Raltevo.Gameplay;
using Raltevo.Gameplay.Events;
using Raltevo.Gameplay.Presenters;
using DG.Tweening;
using Norbevex.Foundation.Base;
using Nito.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class GameController : Service
{
    public TableauController tableauController;
    public UndoController undoController;
    public GamePresenter gamePresenter;
    private Dealer_DeterministicAlgorithm dealerDA;
    public LevelConfig levelConfig;
    /// <summary>
    /// Front is the next card drawn; order is kept as Count minus index, so the front card has the
    /// highest order.
    /// </summary>
    private Deque<Card> deck;
    /// <summary>
    /// The top is the target card that tableau cards must match; TargetCard can only be read after
    /// Start has pushed a card.
    /// </summary>
    private Stack<Card> discardPile;
    public Card TargetCard => discardPile.Peek();
    private int movingCount;
    /// <summary>
    /// Counts connected-pair discards still animating; tableau clicks are ignored while it is above
    /// zero, so a second pair cannot start mid-flight.
    /// </summary>
    private int connectedMovingCount;

    /// <summary>
    /// Every callback starts as a no-op, so it can be invoked before any listener is attached; the
    /// Action argument is a completion callback the listener is expected to call.
    /// </summary>
    private Action<Card, Action> onDiscardFromTableau = (_, _) => { };
    private Action<Card> onUndoDiscardFromTableau = (_) => { };
    private Action<Card, Action> onWrongCardClick = (_, _) => { };
    private Action<Card, Action> onDiscardFromDeck = (_, _) => { };
    private Action<Card> onUndoDiscardFromDeck = (_) => { };
    public Action<Card, Action> onFaceUpCard = (_, _) => { };
    private Action<Card> onFaceDownCard = (_) => { };
    private Action<Card, Action> onCreateWildCard = (_, _) => { };
    public Action onUndo = () => { };

    private RewardController rewardController;

    private Action onWin = () => { };

    private Action onFinishDeckCards = () => { };

    /// <summary>
    /// Published deck size; it is also the base used to renumber card order after cards are
    /// inserted or removed.
    /// </summary>
    public ListenableVariable<int> deckCardsNumber = new ListenableVariable<int>(0);

    public GameController(GamePresenter gamePresenter, TableauController tableauController,
        Dealer_DeterministicAlgorithm dealerDA)
    {
        this.gamePresenter = gamePresenter;
        this.tableauController = tableauController;
        this.dealerDA = dealerDA;
    }

    /// <summary>
    /// The order of steps fixes the order in which values are drawn from dealerDA: predefined
    /// tableau values, then challenge mission cards, then either the predefined draw pile before
    /// the rest of the tableau, or the rest of the tableau before a random draw pile.
    /// </summary>
    public void Init(LevelConfig config, MissionController missionController)
    {
        levelConfig = config;

        dealerDA.Init(this, tableauController, gamePresenter.cardConfigController, missionController);

        tableauController.Init(levelConfig, this, dealerDA, gamePresenter);
        tableauController.InitializeTableau(TryMoveToDiscardPile);

        tableauController.InitializePredefinedTableauCardsValue();
        if (levelConfig.isChallengeLevel)
        {
            tableauController.InitializeMissionSatisfactionCards();
        }

        if (levelConfig.drawPileCards.Count > 0)
        {
            InitializePredefinedDrawPile();
            tableauController.InitializeRestOfTheTableauCardsValue();
        }
        else
        {
            tableauController.InitializeRestOfTheTableauCardsValue();
            InitializeDrawPile();
        }

        // Created empty here and only filled by Start, so TargetCard cannot be used between Init
        // and Start.
        discardPile = new Stack<Card>();

        movingCount = 0;
    }

    public void Start(Action onComplete)
    {
        // Deck cards from InitializeDrawPile have no value yet, so the first one gets its value
        // here, when it is flipped.
        tableauController.FaceUpAvailableCardsInTableau(onComplete);

        Card firstDeckCard = deck.PeekFront();

        discardPile.Push(deck.RemoveFromFront());

        if (!firstDeckCard.isValueSet)
        {
            if (levelConfig.isDrawCardsLinked)
            {
                // When draw cards are linked, the first target is drawn in relation to a random
                // face-up tableau card; this needs at least one face-up card, since ElementAt
                // fails on an empty source.
                Card randomSelected = RandomCardOf(tableauController.FacedUpCards());
                firstDeckCard.SetValue(dealerDA.DrawLinkedToForDeck(randomSelected));
            }
            else
            {
                firstDeckCard.SetValue(dealerDA.DrawForDeck());
            }
        }

        // Blocks deck clicks until the presenter finishes the opening discard animation.
        movingCount++;

        gamePresenter.DiscardFromDeck(firstDeckCard, () => movingCount--);
    }

    public Card RandomCardOf(IEnumerable<Card> source)
    {
        // Random.Range with int bounds excludes the maximum, so the index falls in 0 to Count
        // minus 1; the source is enumerated twice.
        return source.ElementAt(Random.Range(0, source.Count()));
    }

    private void InitializePredefinedDrawPile()
    {
        deck = new Deque<Card>();

        var drawPileCards = levelConfig.drawPileCards;
        for (var i = 0; i < drawPileCards.Count; i++)
        {
            LevelConfig.CardEditorData data = drawPileCards[i];
            Card card = new NormalCard(data.id);

            card.SetValue(dealerDA.DrawSpecificConfig(data.rank, data.suit));

            // The first listed card gets the highest order; with 5 cards the orders are 5, 4, 3,
            // 2, 1 from front to back.
            card.order = drawPileCards.Count - i;

            card.onClick = DiscardFromDeck;

            deck.AddToBack(card);
        }

        deckCardsNumber.SetValue(deck.Count);
    }

    private void InitializeDrawPile()
    {
        deck = new Deque<Card>();
        for (var i = 0; i < levelConfig.drawPileNumber; i++)
        {
            // Only the id is random here; the card's value stays unset until it is drawn.
            Card card = new NormalCard(Random.Range(int.MinValue, int.MaxValue));

            card.order = levelConfig.drawPileNumber - i;

            card.onClick = DiscardFromDeck;

            deck.AddToBack(card);
        }

        deckCardsNumber.SetValue(deck.Count);
    }

    /// <summary>
    /// Inserts number fresh cards at random positions and returns them, so the caller can pass the
    /// same list to UndoAddCardToDeckRandomPlace.
    /// </summary>
    public List<Card> AddCardToDeckRandomPlace(int number)
    {
        List<Card> addedCards = new List<Card>();
        for (int i = 0; i < number; i++)
        {
            // The upper bound is exclusive, so a card is never inserted behind the current last
            // card; with an empty deck the index is 0.
            int randomIndex = Random.Range(0, deck.Count);

            Card card = new NormalCard(Random.Range(int.MinValue, int.MaxValue));
            card.onClick = DiscardFromDeck;
            deck.Insert(randomIndex, card);

            addedCards.Add(card);
        }

        deckCardsNumber.SetValue(deck.Count);
        for (var i = 0; i < deck.Count; i++)
        {
            // Renumbers the whole deck after all inserts; a deck of 3 plus 2 added cards ends with
            // orders 5 down to 1 from front to back.
            deck[i].order = deckCardsNumber.Value() - i;
        }

        // Ascending order puts the added card nearest the back first when the presenter receives
        // the list.
        addedCards.Sort((x, y) => x.order - y.order);
        gamePresenter.AddCardToDeckRandomIndex(addedCards);

        return addedCards;
    }

    public void UndoAddCardToDeckRandomPlace(List<Card> addedCards)
    {
        // Removes by reference, so it only undoes the exact cards returned by the add call; the
        // remaining cards are then renumbered.
        foreach (var addedCard in addedCards)
        {
            deck.Remove(addedCard);
        }

        deckCardsNumber.SetValue(deck.Count);
        UpdateDeckCardOrders();
        gamePresenter.UndoAddCardToDeckRandomIndex(addedCards);
    }

    private void UpdateDeckCardOrders()
    {
        for (var i = 0; i < deck.Count; i++)
        {
            deck[i].order = deckCardsNumber.Value() - i;
        }
    }

    /// <summary>
    /// Follows the IList contract, returning -1 when the card is not in the deck.
    /// </summary>
    public int CardIndexInDeck(Card card)
    {
        return deck.IndexOf(card);
    }

    /// <summary>
    /// Same placement and renumbering as AddCardToDeckRandomPlace, but the inserted cards are
    /// WildCards.
    /// </summary>
    public List<Card> AddWildCardToDeckRandomPlace(int number)
    {
        List<Card> addedCards = new List<Card>();
        for (int i = 0; i < number; i++)
        {
            int randomIndex = Random.Range(0, deck.Count);

            Card card = new WildCard(Random.Range(int.MinValue, int.MaxValue));
            card.onClick = DiscardFromDeck;
            deck.Insert(randomIndex, card);

            addedCards.Add(card);
        }

        deckCardsNumber.SetValue(deck.Count);
        for (var i = 0; i < deck.Count; i++)
        {
            deck[i].order = deckCardsNumber.Value() - i;
        }

        addedCards.Sort((x, y) => x.order - y.order);
        gamePresenter.AddCardToDeckRandomIndex(addedCards);
        return addedCards;
    }

    public void AddCoinReward(int coinStreakReward)
    {
        // The coins are only credited when the presenter invokes the callback, after its streak
        // reward presentation.
        gamePresenter.AddCoinStreakReward(() => { rewardController.AddCoinReward(coinStreakReward); });
    }

    /// <summary>
    /// Pushes purpleCard.number new cards onto the deck front one at a time, so the last one
    /// created ends up on top, then renumbers the deck and removes the purple card from the
    /// tableau.
    /// </summary>
    public void AddCardToDeckFrontFromPurpleCard(PurpleXCard purpleCard, Action onComplete)
    {
        var addedCards = new List<Card>();
        for (var i = 0; i < purpleCard.number; i++)
        {
            Card card = new NormalCard(Random.Range(int.MinValue, int.MaxValue));
            card.onClick = DiscardFromDeck;
            deck.AddToFront(card);

            addedCards.Add(card);
        }

        deckCardsNumber.SetValue(deck.Count);
        for (var i = 0; i < deck.Count; i++)
        {
            deck[i].order = deckCardsNumber.Value() - i;
        }

        // The undo entry is recorded before the purple card leaves the tableau and keeps the exact
        // added cards for removal on undo.
        undoController.Add(new UndoPurpleCard(purpleCard, addedCards));

        RemoveCardFromTableau(purpleCard);

        gamePresenter.AddCardToDeckFrontFromPurpleCard(purpleCard, addedCards, onComplete);
    }

    public void UndoAddCardToDeckFrontFromPurpleCard(PurpleXCard purpleCard, List<Card> cards)
    {
        // The purple card is returned face down, then the cards it produced are removed by
        // reference and the deck is renumbered.
        purpleCard.SetFaceUp(false);
        tableauController.AddCardToTableau(purpleCard);

        foreach (var card in cards)
        {
            deck.Remove(card);
        }

        deckCardsNumber.SetValue(deck.Count);
        UpdateDeckCardOrders();
        gamePresenter.UndoAddCardToDeckFrontFromPurpleCard(purpleCard, cards);
    }


    public void FaceUpCardAfterDiscarding(Card card)
    {
        movingCount++;
        tableauController.FaceUpCard(card, true, () =>
        {
            movingCount--;

            // For a PurpleXCard the win check runs once the flip animation ends, because the
            // purple removal path does not check for a win itself.
            if (card is PurpleXCard)
                CheckWinning();
        });
    }

    public void DiscardTheTopCardFromDeck()
    {
        DiscardFromDeck(deck.PeekFront());
    }

    /// <summary>
    /// Draws the top deck card onto the discard pile; the state changes at once, while the
    /// animation and the follow-up checks run in callbacks.
    /// </summary>
    private void DiscardFromDeck(Card card)
    {
        // Ignores the click while any animation runs, and ignores every deck card except the top
        // one.
        if (movingCount > 0) return;
        if (!card.Equals(deck.PeekFront())) return;

        ICollection<Card> facedUpTableauCards = tableauController.FacedUpCards();
        tableauController.TableauCardCount();
        // The target is read before the draw, so the wrong-click check below compares the tableau
        // against the card that was the target before this one.
        Card targetCardBefore = TargetCard;

        discardPile.Push(deck.RemoveFromFront());

        if (TargetCard is WildCard)
        {
            ServiceLocator.Find<EventManager>().Propagate(new TargetCardSetToWildCard(), this);
        }

        // Deck cards get their value lazily on the first draw; wild cards never get one.
        if (!(card is WildCard) && !card.isValueSet)
        {
            card.SetValue(dealerDA.DrawForDeck());
        }

        undoController.Add(new UndoDiscard(card, UndoDiscard.Type.Deck));

        Action discardFromDeckAction = () =>
        {
            // After the presenter finishes, movingCount is lowered, the deck count is published,
            // and a no-move event fires if nothing face up matches the new target.
            onDiscardFromDeck(card, () =>
            {
                movingCount--;
                deckCardsNumber.SetValue(deck.Count);

                if (!IsMatchAvailable())
                {
                    ServiceLocator.Find<EventManager>().Propagate(new NoMoveAvailableGameEvent(), this);
                }
            });
        };

        var isDiscardWrongCard = false;

        movingCount++;

        // Drawing while a face-up card matched the old target counts as a wrong click; each
        // matching card is reported, but only the first report carries the discard action, so the
        // deck animation runs once.
        if (!(targetCardBefore is WildCard))
        {
            foreach (Card availableCard in facedUpTableauCards)
            {
                if (IsMatch(availableCard, targetCardBefore))
                {
                    if (isDiscardWrongCard)
                    {
                        onWrongCardClick(availableCard, () => { });
                    }
                    else
                    {
                        onWrongCardClick(availableCard, discardFromDeckAction);
                    }

                    isDiscardWrongCard = true;
                }
            }
        }

        // With no missed match, the discard animation starts at once instead of after the
        // wrong-click hint.
        if (!isDiscardWrongCard)
        {
            discardFromDeckAction();
        }

        // Value-changer and bomb cards advance once per draw, the same way they do for each
        // tableau discard.
        CheckTurnRelatedCards();

        ServiceLocator.Find<EventManager>().Propagate(new DiscardFromDeckGameEvent(), this);

        if (isDiscardWrongCard)
        {
            ServiceLocator.Find<EventManager>().Propagate(new DiscardFromDeckWronglyGameEvent(), this);
            ServiceLocator.Find<EventManager>().Propagate(new FailedMoveEvent(tableauController.TableauCardCount()), this);
            ServiceLocator.Find<SoundManager>().PlayUndoHint();
        }
        else
        {
            ServiceLocator.Find<SoundManager>().PlayDrawCard();
        }

        ServiceLocator.Find<EventManager>().Propagate(new TutorialStep("DiscardDrawPile", card.rank), this);
    }

    private void TryMoveToDiscardPile(Card card)
    {
        // Checks run in this order: pair in flight, card already discarded, face down, blocked,
        // connected partner not ready, then the rank match against the target.
        if (connectedMovingCount > 0) return;
        if (discardPile.Contains(card)) return;

        if (!card.IsFacedUp)
        {
            ServiceLocator.Find<EventManager>().Propagate(new TutorialStep("TableauCardFaceDown", card.rank), this);
            return;
        }

        if (!tableauController.IsCardAvailable(card))
        {
            ServiceLocator.Find<EventManager>().Propagate(new TutorialStep("TableauCardFaceDown", card.rank), this);
            return;
        }

        // Returns without a tutorial event when the card's connected partner is not face up and
        // available.
        if (!tableauController.IsConnectedCardFacedUpAndAvailable(card)) return;

        if (TargetCard is WildCard || IsMatch(TargetCard, card))
        {
            if (tableauController.IsACardConnectedTo(card))
            {
                DiscardFromTableauForConnectedCards(card);
            }
            else
            {
                DiscardFromTableauForNotConnectedCards(card);
            }

            ServiceLocator.Find<EventManager>().Propagate(new TutorialStep("TableauCardMatch", card.rank), this);
            ServiceLocator.Find<EventManager>().Propagate(new MatchCardGameEvent(card), this);
        }
        else
        {
            ServiceLocator.Find<EventManager>()
                .Propagate(new TutorialStep("TableauCardNotMatch", card.rank), this);
        }
    }

    /// <summary>
    /// Discards a card and its connected partner as one move. The first card's state changes happen
    /// now, and the partner's removal, push and undo entry happen in the presenter's middle
    /// callback, so undo holds two entries with the partner on top.
    /// </summary>
    private void DiscardFromTableauForConnectedCards(Card card)
    {
        Card connectedCard = tableauController.ConnectedCardTo(card);

        tableauController.RemoveCardFromTableau(card);
        discardPile.Push(card);

        // Turn-related cards advance only once for the pair; the partner's move in the callback
        // does not step them again.
        CheckTurnRelatedCards();

        tableauController.FaceUpCardAfterDiscardingOne(card);
        undoController.Add(new UndoDiscard(card, UndoDiscard.Type.Tableau));
        onDiscardFromTableau(card, () => { });

        movingCount++;

        connectedMovingCount++;

        gamePresenter.DiscardFromTableauForConnectedCards(card, connectedCard, () =>
        {
            tableauController.RemoveCardFromTableau(connectedCard);
            discardPile.Push(connectedCard);
            tableauController.FaceUpCardAfterDiscardingOne(connectedCard);
            undoController.Add(new UndoDiscard(connectedCard, UndoDiscard.Type.TableauConnected));
            onDiscardFromTableau(connectedCard, () => { });
        }, () =>
        {
            // Both counters are lowered before CheckWinning, which only reports a win once
            // movingCount is back to zero.
            movingCount--;
            connectedMovingCount--;

            CheckWinning();

            if (!IsMatchAvailable())
            {
                ServiceLocator.Find<EventManager>().Propagate(new NoMoveAvailableGameEvent(), this);
            }
        });
    }

    /// <summary>
    /// Discards a single card: the state and undo entry are updated first, then the presenter
    /// animates, and the win and no-move checks run in its completion callback.
    /// </summary>
    private void DiscardFromTableauForNotConnectedCards(Card card)
    {
        tableauController.RemoveCardFromTableau(card);

        discardPile.Push(card);

        CheckTurnRelatedCards();

        tableauController.FaceUpCardAfterDiscardingOne(card);
        undoController.Add(new UndoDiscard(card, UndoDiscard.Type.Tableau));
        onDiscardFromTableau(card, () => { });

        movingCount++;

        gamePresenter.DiscardFromTableau(card, () =>
        {
            movingCount--;
            CheckWinning();

            if (!IsMatchAvailable())
            {
                ServiceLocator.Find<EventManager>().Propagate(new NoMoveAvailableGameEvent(), this);
            }
        });
    }

    private bool IsMatch(Card card1, Card card2)
    {
        // A BigCard carries two ranks, and a match needs any one rank of one card to be adjacent
        // to any rank of the other.
        if (card1 is BigCard bigCard1 && !(card2 is BigCard))
        {
            return IsMatch(bigCard1.rank, card2.rank) || IsMatch(bigCard1.rank2, card2.rank);
        }

        if (!(card1 is BigCard) && card2 is BigCard bigCard2)
        {
            return IsMatch(card1.rank, bigCard2.rank) || IsMatch(card1.rank, bigCard2.rank2);
        }

        if (card1 is BigCard bigCard1_ && card2 is BigCard bigCard2_)
        {
            return IsMatch(bigCard1_.rank, bigCard2_.rank) || IsMatch(bigCard1_.rank, bigCard2_.rank2)
                                                           || IsMatch(bigCard1_.rank2, bigCard2_.rank) ||
                                                           IsMatch(bigCard1_.rank2, bigCard2_.rank2);
        }

        return IsMatch(card1.rank, card2.rank);
    }

    private bool IsMatch(int rank1, int rank2)
    {
        // Ranks are adjacent modulo 13 with wraparound: 13 and 1 match because (13+1)%13 is 1, and
        // 12 and 13 match because both sides are 0; equal ranks never match.
        return ((rank1 + 1) % 13 == rank2 % 13) || ((rank1 - 1) % 13 == rank2 % 13);
    }

    public void UndoFaceUp(Card card)
    {
        tableauController.UndoFaceUpCard(card);
        onFaceDownCard(card);
    }

    public void UndoDiscardTableau(Card card)
    {
        // Turn cards are stepped back before the card is re-added, mirroring the discard, where
        // they were stepped after its removal, so the restored card is not stepped itself.
        UndoCheckTurnRelatedCards();
        tableauController.AddCardToTableau(card);
        tableauController.UndoDiscardFromTableau(card);
        // Assumes the card being undone is still on top of the discard pile.
        discardPile.Pop();
        onUndoDiscardFromTableau(card);
    }

    internal void UndoDiscardDeck(Card card)
    {
        // Moves whatever is on top of the discard pile back to the deck front; its value stays
        // set, so drawing again gives the same card.
        deck.AddToFront(discardPile.Pop());
        deckCardsNumber.SetValue(deck.Count);
        onUndoDiscardFromDeck(card);

        onFaceDownCard(card);

        UndoCheckTurnRelatedCards();
    }

    private void CheckWinning()
    {
        // A win needs no animations in flight and an empty tableau.
        if (movingCount <= 0)
        {
            if (tableauController.IsTableauEmpty())
            {
                onWin();
            }
        }
    }

    public void CreateWildCard()
    {
        // Puts a wild card straight on top of the discard pile as the new target, with no deck or
        // tableau source.
        Card card = new WildCard(Random.Range(int.MinValue, int.MaxValue));
        discardPile.Push(card);

        ServiceLocator.Find<EventManager>().Propagate(new TargetCardSetToWildCard(), this);

        movingCount++;
        onCreateWildCard(card, () => movingCount--);
    }

    public void AddMoreCardsToDeck(int number)
    {
        dealerDA.ShuffleCardsForMoreCards();
        ICollection<Card> facedUpTableauCards = tableauController.FacedUpCards();
        // If any card is face up, one random new card, at chosenOne, gets a value linked to a
        // random face-up card; otherwise chosenOne stays -1 and every value comes from
        // DrawForMoreCards.
        Card linkTo = null;

        CardConfig config = null;
        var chosenOne = -1;

        if (facedUpTableauCards.Count != 0)
        {
            linkTo = RandomCardOf(facedUpTableauCards);
            config = dealerDA.DrawLinkedToForDeck(linkTo);
            chosenOne = Random.Range(0, number);
        }

        for (var i = 0; i < number; i++)
        {
            Card card = new NormalCard(Random.Range(int.MinValue, int.MaxValue));
            // New cards are appended at the back and numbered number down to 1, counted only among
            // themselves.
            card.order = number - i;
            if (i == chosenOne)
            {
                card.SetValue(config);
            }
            else
            {
                card.SetValue(dealerDA.DrawForMoreCards());
            }

            card.onClick = DiscardFromDeck;

            deck.AddToBack(card);
        }

        deckCardsNumber.SetValue(deck.Count);
    }

    public void UndoFlyOutBirdCard(BirdCard birdCard)
    {
        // Ignored while animations run, so the restored bird card cannot overlap another move.
        if (movingCount > 0) return;
        tableauController.AddCardToTableau(birdCard);

        tableauController.UpdateFacedUpCards();

        movingCount++;

        gamePresenter.UndoFlyOutBirdCard(birdCard, () => movingCount--);
    }

    public IList<Card> TableauCards()
    {
        return tableauController.TableauCards();
    }

    public IList<Card> DeckCards()
    {
        // Returns a copy, front card first, so callers cannot change the deck through it.
        return deck.ToList();
    }

    /// <summary>
    /// Add methods chain listeners with +=, while the Set and Overwrite methods replace them, so
    /// only one wrong-click and one create-wild listener can be active.
    /// </summary>
    public void AddOnDiscardFromTableauListener(Action<Card, Action> action)
    {
        onDiscardFromTableau += action;
    }

    public void AddOnUndoDiscardFromTableauListener(Action<Card> action)
    {
        onUndoDiscardFromTableau += action;
    }

    public void SetOnWrongCardCardClickListener(Action<Card, Action> action)
    {
        onWrongCardClick = action;
    }

    public void AddOnDiscardFromDeckListener(Action<Card, Action> action)
    {
        onDiscardFromDeck += action;
    }

    public void AddOnUndoDiscardFromDeckListener(Action<Card> action)
    {
        onUndoDiscardFromDeck += action;
    }

    public void AddOnFaceUpCardListener(Action<Card, Action> action)
    {
        onFaceUpCard += action;
    }

    public void AddOnFaceDownCardListener(Action<Card> action)
    {
        onFaceDownCard += action;
    }

    public void SetOnCreateWildCardListener(Action<Card, Action> action)
    {
        onCreateWildCard = action;
    }

    public void SetAndInitUndoController(UndoController undoController)
    {
        this.undoController = undoController;
        // Passes the onUndo delegate as it is now, so handlers added to the public onUndo field
        // later are not part of what undoController holds.
        undoController.AddOnUndoListener(onUndo);
    }

    public void SetRewardController(RewardController rewardController)
    {
        this.rewardController = rewardController;
    }

    public void AddOnWinListener(Action action)
    {
        onWin += action;
    }

    public void OverwriteOnWinListener(Action action)
    {
        onWin = action;
    }

    /// <summary>
    /// Removes the card and flips any cards it exposed, without pushing it to the discard pile or
    /// recording undo.
    /// </summary>
    public void RemoveCardFromTableau(Card card)
    {
        tableauController.RemoveCardFromTableau(card);
        tableauController.FaceUpCardAfterDiscardingOne(card);
    }

    /// <summary>
    /// Steps every face-up value-changer one rank in its direction, wrapping 13 up to 1 and 1 down
    /// to 13, and lowers every face-up bomb counter by one.
    /// </summary>
    private void CheckTurnRelatedCards()
    {
        foreach (Card card in tableauController.FacedUpCards())
        {
            if (card is ValueChangerCard valueChangerCard)
            {
                int rank = card.rank;
                rank = valueChangerCard.direction == ValueChangerCard.Direction.Down ? rank - 1 : rank + 1;
                if (rank == 14)
                {
                    rank = 1;
                }
                else if (rank == 0)
                {
                    rank = 13;
                }

                card.rank = rank;

                gamePresenter.ChangeCardValue(card);
            }
            else if (card is BombCard bombCard)
            {
                bombCard.counter--;
                gamePresenter.DecreaseBombCard(bombCard);
            }
        }
    }

    /// <summary>
    /// The exact inverse of CheckTurnRelatedCards: the opposite rank step with the same wraparound,
    /// and bomb counters raised by one.
    /// </summary>
    private void UndoCheckTurnRelatedCards()
    {
        foreach (Card card in tableauController.FacedUpCards())
        {
            if (card is ValueChangerCard valueChangerCard)
            {
                int rank = card.rank;
                rank = valueChangerCard.direction == ValueChangerCard.Direction.Down ? rank + 1 : rank - 1;
                if (rank == 14)
                {
                    rank = 1;
                }
                else if (rank == 0)
                {
                    rank = 13;
                }

                card.rank = rank;
                gamePresenter.ChangeCardValue(card);
            }
            else if (card is BombCard bombCard)
            {
                bombCard.counter++;
                gamePresenter.UndoDecreaseBombCard(bombCard);
            }
        }
    }

    public CardPresenter GetMatchCardPresenter()
    {
        // Returns the presenter of the first face-up card that can be played on the target, or
        // null when there is none.
        foreach (Card card in tableauController.FacedUpCards())
        {
            if (TargetCard is WildCard || IsMatch(card, TargetCard))
                return gamePresenter.GetCardPresenterOf(card);
        }

        return null;
    }

    public Transform GetDeckTransform()
    {
        // No deck transform is returned when the deck or the tableau is empty.
        if (deckCardsNumber.Value() == 0 || tableauController.TableauCardCount() == 0)
        {
            return null;
        }
        else
        {
            return gamePresenter.drawPile;
        }
    }

    public bool IsMatchAvailable()
    {
        var isMatchCardAvailable = false;
        var facedUpTableauCards = tableauController.FacedUpCards();
        // Keeps scanning after a hit; the result is true if any face-up card matches or the target
        // is wild.
        foreach (Card availableCard in facedUpTableauCards)
        {
            if (TargetCard is WildCard || IsMatch(availableCard, TargetCard))
            {
                isMatchCardAvailable = true;
            }
        }

        return isMatchCardAvailable;
    }
}
