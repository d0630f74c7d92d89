/*
 * Holds the tableau cards of the current level or ladder stage and works out which of them are
 * uncovered, faced up and playable. SetupTableauCards builds the cards from editor data, records
 * which cards each one hides and is hidden by, and layers them by depth; the Initialize methods
 * then assign card values through the dealer. A card is available once no card still in the
 * tableau hides it, and active once no cover covers its presenter's position and it is not
 * disabled. The faced-up list read by other code is updated by face-up, undo, removal, cover and
 * enable or disable calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using KitchenParadise.Utiltiy.Base;
using Norbevex.Foundation.Base;
using Solitaire.Utiltiy.Base;
using UnityEngine;

public class TableauController
{
    /// <summary>
    /// Keyed by card id; a card removed from play leaves this map, and that is what IsCardAvailable
    /// checks.
    /// </summary>
    private Dictionary<int, Card> tableau;
    /// <summary>
    /// hides maps a card to the cards under it and hiddenBy is its inverse; both are filled
    /// together, so each edge appears in both.
    /// </summary>
    public Dictionary<Card, HashSet<Card>> hides;
    public Dictionary<Card, HashSet<Card>> hiddenBy;
    private List<Card> facedUpCardsInTableau = new List<Card>();
    public Action onFaceUpCardsChanged = () => { };

    private readonly List<Cover> covers = new List<Cover>();
    private readonly List<Card> disabledCards = new List<Card>();

    /// <summary>
    /// Symmetric pairs of rope-connected cards; null until a rope stage is set up.
    /// </summary>
    private Dictionary<Card, Card> connectedCards;
    private List<LevelConfig.CardEditorData> StageCards => currentStageConfig.cardPriorities;

    private LevelConfig levelConfig;
    private LevelConfig currentStageConfig;
    private List<LevelConfig> stageConfigs;
    private int minLinkedCardNumber;
    private GameController gameController;
    private Dealer_DeterministicAlgorithm dealer;
    private GamePresenter gamePresenter;
    /// <summary>
    /// For a ladder level the first stage becomes current, but the minimum linked card count always
    /// comes from the level config itself.
    /// </summary>
    public void Init(LevelConfig levelConfig, GameController gameController, Dealer_DeterministicAlgorithm dealer, GamePresenter gamePresenter)
    {
        this.levelConfig = levelConfig;
        if (levelConfig is LevelConfigLadder ladderConfig)
        {
            stageConfigs = ladderConfig.stages;
            currentStageConfig = ladderConfig.stages[0];
        }
        else
        {
            currentStageConfig = levelConfig;
        }

        minLinkedCardNumber = levelConfig.minLinkedCardsInTableau;
        this.gameController = gameController;
        this.dealer = dealer;
        this.gamePresenter = gamePresenter;
    }


    public void AddCover(Cover cover)
    {
        covers.Add(cover);
        // A cover change can hide or reveal cards, so the faced-up list is rebuilt at once.
        UpdateFacedUpCards();
    }

    public void RemoveCover(Cover cover)
    {
        covers.Remove(cover);
        UpdateFacedUpCards();
    }

    private Action<Card> onClickCallback;
    public void InitializeTableau(Action<Card> onClick)
    {
        onClickCallback = onClick;
        // Must follow Init, since StageCards reads the current stage config.
        SetupTableauCards(StageCards, 0);
    }


    private void SetupTableauCards(List<LevelConfig.CardEditorData> cardEditorData, int index)
    {
        tableau = new Dictionary<int, Card>(cardEditorData.Count);

        foreach (var c in cardEditorData)
        {
            var card = c.ConvertToGameCard();
            var isFacedUp = c.isFacedUp;

            card.SetFacedUpByDefault(isFacedUp);
            card.isFlower = c.isFlower;
            card.birdCardId = c.birdCardId;
            card.isButterfly = c.isButterflySlot;
            card.onClick = OnClickTableauCards;
            tableau.Add(card.id, card);
        }

        // Connections look cards up by id, so they are wired only after every card is in the
        // tableau.
        TryInitializeConnectedCardsDataStructure(cardEditorData);

        hides = new Dictionary<Card, HashSet<Card>>();
        hiddenBy = new Dictionary<Card, HashSet<Card>>();

        var cards = tableau.Values;

        foreach (var card in cards)
        {
            hides.Add(card, new HashSet<Card>());
            hiddenBy.Add(card, new HashSet<Card>());
        }

        // Edges are added in a second pass so a card may hide one listed after it; a hidden id
        // missing from the stage throws.
        foreach (var card in cards)
        {
            foreach (var hiddenCardId in card.hides)
            {
                var hiddenCard = tableau[hiddenCardId];
                hides[card].Add(hiddenCard);
                hiddenBy[hiddenCard].Add(card);
            }
        }

        // Cards that hide nothing form the bottom layer at order 0, and SetUpwardOrder walks up
        // through the cards covering them.
        foreach (var cardEntry in hides.Where(x => x.Value.Count == 0))
        {
            SetUpwardOrder(cardEntry.Key, 0);
        }
    }

    private void OnClickTableauCards(Card card)
    {
        // Clicks on covered or disabled cards are ignored.
        if (IsCardInActiveField(card))
        {
            onClickCallback.Invoke(card);
        }
    }

    private void SetUpwardOrder(Card card, int order)
    {
        // Keeps the largest depth seen, so a card reached along several paths ends at its longest
        // chain: if B covers A and C covers both, A is 0, B is 1, and C ends at 2 through B, not 1
        // through A.
        tableau[card.id].order = order > tableau[card.id].order ? order : tableau[card.id].order;

        foreach (var c in hiddenBy[card])
        {
            SetUpwardOrder(c, order + 1);
        }
    }

    public void InitializePredefinedTableauCardsValue()
    {
        foreach (var card in
            StageCards.FindAll(c => c.rank != 0))
        {
            if (card.GetCardType() == typeof(LadderCard))
            {
                continue;
            }

            tableau[card.id].SetValue(dealer.DrawSpecificConfig(card));
        }
    }

    public void InitializeMissionSatisfactionCards()
    {
        if (levelConfig.minSolvableSeriesCount == 0)
        {
            return;
        }

        var missionCount = levelConfig.minSolvableSeriesCount;
        var mission = levelConfig.ConvertToInGameMission();
        var steps = mission.Length();

        for (var i = 0; i < missionCount; ++i)
        {
            // The pool is rebuilt for each series, so cards valued by an earlier series are left
            // out of later ones.
            var availableCards = TableauCards().FindAll(x =>
                    x is not PurpleXCard && x is not ValueChangerCard &&
                    !x.isValueSet);
            var randomCards = SelectRandomNonBigCards(availableCards, steps);
            for (var j = 0; j < steps; ++j)
            {
                var card = randomCards[j];
                // Card j of the series takes the dealer's config for mission step j.
                tableau[card.id].SetValue(dealer.DrawForMissionStep(card, mission.Step(j)));
            }
        }
    }

    private List<Card> SelectRandomNonBigCards(List<Card> tableauCards, int cardsNumber)
    {
        var randomCards = new List<Card>(cardsNumber);

        // Needs at least cardsNumber distinct non-BigCard cards in the list; otherwise the loop
        // never ends.
        for (var i = 0; i < cardsNumber;)
        {
            var card = tableauCards.RandomElement();
            if (card is BigCard || randomCards.Contains(card))
            {
                continue;
            }

            randomCards.Add(card);
            i++;
        }

        return randomCards;
    }

    public void InitializeRestOfTheTableauCardsValue()
    {
        // Runs first so the linked cards take their values before every still-unset card draws its
        // own.
        SetMinimumLinkedCards();

        foreach (var card in tableau.Values.Where(c => !c.isValueSet))
        {
            tableau[card.id].SetValue(dealer.DrawForTableau(card));
        }
    }

    private void SetMinimumLinkedCards()
    {
        if (minLinkedCardNumber > 0)
        {
            var tableauCards = AvailableCardsInTableau();
            var linkedCards = new List<Card>();
            var count = 0;
            // Draws random face-down, uncovered cards out of the pool; the first unset one gets a
            // plain tableau draw, and each later unset one is drawn linked to a random earlier
            // pick. Cards that already have a value still join linkedCards as link partners but do
            // not count. The pool must hold enough unset cards to reach minLinkedCardNumber, since
            // picking from an empty pool throws.
            do
            {
                var randomCard = RandomCardOf(tableauCards);
                var card = tableau[randomCard.id];
                if (!card.isValueSet)
                {
                    if (linkedCards.Count == 0)
                    {
                        card.SetValue(dealer.DrawForTableau(card));
                    }
                    else
                    {
                        card.SetValue(dealer.DrawLinkedToForTableau(card, RandomCardOf(linkedCards)));
                    }

                    ++count;
                }

                linkedCards.Add(randomCard);
                tableauCards.Remove(randomCard);
            } while (count < minLinkedCardNumber);
        }
    }

    private List<Card> AvailableCardsInTableau()
    {
        var availableCards = new List<Card>();
        foreach (var card in tableau.Values)
        {
            if (!card.IsFacedUp && IsCardAvailable(card))
            {
                availableCards.Add(card);
            }
        }

        return availableCards;
    }

    private Card RandomCardOf(IEnumerable<Card> source)
    {
        // Random.Range with int bounds excludes the upper bound, so any index from 0 to Count - 1
        // can come up.
        return source.ElementAt(UnityEngine.Random.Range(0, source.Count()));
    }

    public bool IsCardAvailable(Card card)
    {
        // hiddenBy keeps entries for covering cards already removed, so only those still in the
        // tableau block this card.
        foreach (var hiddenByCard in hiddenBy[card])
        {
            if (tableau.ContainsKey(hiddenByCard.id))
            {
                return false;
            }
        }

        return true;
    }

    public ICollection<Card> FacedUpCards()
    {
        return facedUpCardsInTableau;
    }

    public void FaceUpAvailableCardsInTableau(Action onComplete)
    {
        var hasFaceUpActionSoFar = false;
        // Only the first card faced up here receives onComplete; the others get no-op callbacks,
        // and if no card qualifies onComplete is never called. Bird cards are left face down.
        foreach (var card in tableau.Values)
        {
            var callback = new Action(() => { });
            if (!card.IsFacedUp && IsCardAvailable(card) &&
                card is not BirdCard)
            {
                if (!hasFaceUpActionSoFar)
                {
                    callback = onComplete;
                    hasFaceUpActionSoFar = true;
                }

                FaceUpCard(card, false, callback);
            }
        }
    }

    public void FaceUpCard(Card card, bool addToUndo, Action onComplete)
    {
        card.SetFaceUp(true);

        // A purple card goes to the deck front instead of the faced-up list and records no undo
        // entry here.
        if (card is PurpleXCard purpleXCard)
        {
            gameController.AddCardToDeckFrontFromPurpleCard(purpleXCard, onComplete);
        }
        else
        {
            // A card joins the faced-up list only when it is active and its rope partner, if any,
            // is faced up, uncovered and active; the partner is then added with it.
            if (IsCardInActiveField(card) && IsConnectedCardFacedUpAndAvailable(card))
            {
                facedUpCardsInTableau.Add(card);
                if (IsACardConnectedTo(card))
                {
                    var connected = ConnectedCardTo(card);
                    facedUpCardsInTableau.Add(connected);
                }
            }

            gameController.onFaceUpCard(card, onComplete);

            if (addToUndo)
            {
                gameController.undoController.Add(new UndoFaceUp(card));
            }
        }

        // The event is sent for every face-up, purple or not.
        ServiceLocator.Find<EventManager>().Propagate(new FaceUpCardGameEvent(card), this);
    }

    public void AddCardToTableau(Card card)
    {
        tableau.Add(card.id, card);
        hides.Add(card, new HashSet<Card>());
        hiddenBy.Add(card, new HashSet<Card>());

        // The cards it hides must already be in the tableau, or the lookup throws.
        foreach (var hiddenCardId in card.hides)
        {
            var hiddenCard = tableau[hiddenCardId];
            hides[card].Add(hiddenCard);
            hiddenBy[hiddenCard].Add(card);
        }
    }

    public void UndoDiscardFromTableau(Card card)
    {
        // Only the faced-up list is restored here.
        facedUpCardsInTableau.Add(card);
    }

    public void RemoveCardFromTableau(Card card)
    {
        tableau.Remove(card.id);
        hides.Remove(card);
        hiddenBy.Remove(card);
        facedUpCardsInTableau.Remove(card);
    }

    public bool IsTableauEmpty()
    {
        // A ladder level counts as empty only when its last stage is showing and cleared.
        if(gamePresenter.levelConfig is LevelConfigLadder)
        {
            return gamePresenter.ladderStageController.IsLastStage() && TableauCardCount() == 0;
        }
        else
        {
            return TableauCardCount() == 0;
        }
    }

    public int TableauCardCount()
    {
        return tableau.Count;
    }

    public void UndoFaceUpCard(Card card)
    {
        card.SetFaceUp(false);
        facedUpCardsInTableau.Remove(card);

        // The rope partner leaves the faced-up list together with the card, mirroring FaceUpCard.
        if (IsACardConnectedTo(card))
        {
            facedUpCardsInTableau.Remove(ConnectedCardTo(card));
        }
    }

    public List<Card> TableauCards()
    {
        return tableau.Values.ToList();
    }

    public void FaceUpCardAfterDiscardingOne(Card card)
    {
        var hiddenCard = new List<Card>();
        // Each card this one hid is checked, and those now face down and uncovered are faced up
        // through the game controller.
        card.hides.ForEach(c => { hiddenCard.Add(tableau[c]); });

        foreach (var c in hiddenCard)
        {
            if (!c.IsFacedUp && IsCardAvailable(c))
            {
                gameController.FaceUpCardAfterDiscarding(c);
            }
        }
    }

    public bool IsCardInActiveField(Card card)
    {
        // Needs a presenter for the card, since covers are tested against its world position.
        var cardPresenter = gamePresenter.GetCardPresenterOf(card);
        Vector3 cardPosition = cardPresenter.transform.position;
        if (covers.Any(cover => cover.IsCovered(cardPosition)))
        {
            return false;
        }

        if (!IsCardEnabled(card))
        {
            return false;
        }

        return true;
    }

    public bool IsInActiveField(Vector3 position)
    {
        foreach (var cover in covers)
        {
            if (cover.IsCovered(position))
            {
                return false;
            }
        }

        return true;
    }

    public void UpdateFacedUpCards()
    {
        List<Card> tableauCards = TableauCards();
        facedUpCardsInTableau = new List<Card>();
        foreach (var card in tableauCards)
        {
            // Rebuilt from scratch; a rope partner is included only if it passes these same checks
            // itself.
            if (card.IsFacedUp && IsCardInActiveField(card) && IsConnectedCardFacedUpAndAvailable(card))
            {
                facedUpCardsInTableau.Add(card);
            }
        }

        // Listeners hear of the change before the presenter updates.
        onFaceUpCardsChanged();
        gamePresenter.UpdateFacedUpCardsAfterCoverRemoval();
    }

    public void ChangeStageTo(List<LevelConfig.CardEditorData> cardPriorities, int stageIndex, Action onComplete)
    {
        // Only valid for ladder levels, since stageConfigs is set only for them; the stage is
        // taken from stageConfigs by index.
        currentStageConfig = stageConfigs[stageIndex];

        SetupTableauCards(StageCards, stageIndex);
        InitializePredefinedTableauCardsValue();
        InitializeRestOfTheTableauCardsValue();

        // Cards are set up and valued before the presenter switches, and face-up happens only
        // after the switch, with onComplete passed along.
        gamePresenter.SwitchToNewStage(() => { FaceUpAvailableCardsInTableau(onComplete); });
    }

    private void TryInitializeConnectedCardsDataStructure(List<LevelConfig.CardEditorData> cardEditorData)
    {
        if (currentStageConfig is LevelConfigRope ropeConfig)
        {
            var connections = ropeConfig.connections;
            // Each pair is stored both ways so either card finds the other; a card in two
            // connections makes Add throw on the repeated key.
            connectedCards = new Dictionary<Card, Card>(connections.Count * 2);
            foreach (var connection in connections)
            {
                var firstCard = tableau[connection.firstCardId];
                var secondCard = tableau[connection.secondCardId];

                connectedCards.Add(firstCard, secondCard);
                connectedCards.Add(secondCard, firstCard);
            }
        }
    }

    public Card ConnectedCardTo(Card card)
    {
        if (connectedCards == null)
        {
            return null;
        }

        if (connectedCards.Count == 0)
        {
            return null;
        }

        if (!connectedCards.TryGetValue(card, out var connectedCard))
        {
            return null;
        }

        return connectedCard;
    }

    public bool IsConnectedCardFacedUpAndAvailable(Card card)
    {
        var connectedCard = ConnectedCardTo(card);

        // A card without a partner imposes no condition.
        if (connectedCard == null)
        {
            return true;
        }

        if (connectedCard.IsFacedUp && IsCardAvailable(connectedCard) && IsCardInActiveField(connectedCard))
        {
            return true;
        }

        return false;
    }

    public bool IsACardConnectedTo(Card card)
    {
        if (ConnectedCardTo(card) == null)
        {
            return false;
        }

        return true;
    }

    public Card GetCardById(int id)
    {
        return tableau[id];
    }

    public LevelConfig CurrentConfig()
    {
        return currentStageConfig;
    }

    public bool IsTableauCleared()
    {
        return TableauCardCount() == 0;
    }

    public List<Card> GetAvailableButterflySlots()
    {
        return facedUpCardsInTableau.FindAll(x => x.isButterfly);
    }

    public List<Card> GetAllButterflySlots()
    {
        return TableauCards().FindAll(x => x.isButterfly);
    }

    public void EnableCard(Card card)
    {
        // A card disabled twice needs two EnableCard calls, since disabledCards is a list and
        // Remove takes out one occurrence.
        if (card == null) return;

        disabledCards.Remove(card);
        UpdateFacedUpCards();
    }

    public void DisableCard(Card card)
    {
        disabledCards.Add(card);
        UpdateFacedUpCards();
    }

    private bool IsCardEnabled(Card card)
    {
        return !disabledCards.Contains(card);
    }
}
