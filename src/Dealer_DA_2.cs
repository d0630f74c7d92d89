/*
 * Deals card configs with a weighting toward or away from the current target card; Init seeds
 * Unity's generator, shuffles 52 ids and subscribes to game events. Face-up and undo events
 * rescore the faced-up tableau cards by how many others they reach through rank links, and deck
 * discards rebuild one weight per shuffled id. Deck draws take shuffled ids in order, plain
 * tableau draws pick by weight, and linked draws take the first remaining id whose rank neighbours
 * a given rank.
 */
using System.Collections.Generic;
using System.Linq;
using Solitaire.Utiltiy.Base;
using UnityEngine;

public class Dealer_DA_2 : MonoBehaviour
{
    /// <summary>
    /// Base score each faced-up card gets before its link count is added.
    /// </summary>
    private readonly float defaultValue = 2f;

    public int randomSeed = 2;
    public float difficultyFactor;
    public float linkModifier = 1f;
    public List<CardConfig> cardConfigs;

    public List<Card> tableauFacedUpCards = new List<Card>();
    private List<int> shuffledCards = new List<int>();
    private Dictionary<Card, float> tableauFacedUpCardValues;
    private List<float> shuffledCardsWeights;
    private GameController gameController;

    public void Init(GameController gameController)
    {
        this.gameController = gameController;
        gameController.AddOnFaceUpCardListener((card, action) => { CalculateTableauCardsValue(); });
        gameController.onUndo = () => { CalculateTableauCardsValue(); };
        gameController.AddOnDiscardFromDeckListener((x, action) => { CalculateCandidateCardWeights(); });

        Random.InitState(randomSeed);
        Shuffle();
    }

    public CardConfig DrawForDeck()
    {
        if (shuffledCards.Count == 0)
        {
            Shuffle();
        }

        // Ids are 1-based indexes into cardConfigs, and the first entry of the shuffled list is
        // the one dealt.
        var card = cardConfigs[shuffledCards.First() - 1];
        shuffledCards.Remove(shuffledCards.First());
        return card;
    }

    public CardConfig DrawForTableau()
    {
        if (shuffledCards.Count == 0)
        {
            Shuffle();
        }

        // Other draws remove cards without reweighing, so the weights are rebuilt to line up.
        CalculateCandidateCardWeights();
        // The weights were just rebuilt, one per shuffled id, so the picked index is valid in
        // shuffledCards.
        var cardIndex = shuffledCardsWeights.WeightedRandomIndex();
        var card = cardConfigs[shuffledCards[cardIndex] - 1];
        shuffledCards.RemoveAt(cardIndex);
        if (shuffledCards.Count == 0)
        {
            Shuffle();
        }

        // Removing the drawn id shifted the list, so the weights are rebuilt again for the next
        // weighted pick.
        CalculateCandidateCardWeights();
        return card;
    }

    public CardConfig DrawForTableau(Card card)
    {
        return DrawLinkedTo(card);
    }

    public CardConfig DrawForTableau(int rank)
    {
        return DrawLinkedTo(rank);
    }

    public CardConfig DrawLinkedTo(Card card)
    {
        return DrawLinkedTo(card.rank);
    }

    public CardConfig DrawLinkedTo(int rank)
    {
        CardConfig card;
        var linkedCards = LinkedCardsTo(rank);
        if (linkedCards.Count == 0)
        {
            card = DrawForDeck();
        }
        else
        {
            // The earliest linked id in shuffle order is used; with none left, the deck draw takes
            // and removes the first id, so the removal below has nothing left to remove.
            card = linkedCards.First();
        }

        shuffledCards.Remove(card.id);
        return card;
    }

    private List<CardConfig> LinkedCardsTo(int rank)
    {
        return (shuffledCards.Where(index => IsLinked(rank, cardConfigs[index - 1].rank))).Select(i => cardConfigs[i - 1])
            .ToList();
    }

    private void Shuffle()
    {
        shuffledCards = new List<int>();

        // Picks random indexes among the first 52 configs and keeps only ids not yet present, so
        // the order of first appearance becomes the shuffle.
        do
        {
            var cardId = cardConfigs[Random.Range(0, 52)].id;

            if (shuffledCards.Contains(cardId))
            {
                continue;
            }

            shuffledCards.Add(cardId);
        } while (shuffledCards.Count < 52);
    }

    public void CalculateTableauCardsValue()
    {
        tableauFacedUpCardValues = new Dictionary<Card, float>();
        tableauFacedUpCards = new List<Card>(gameController.tableauController.FacedUpCards());

        for (var index = 0; index < tableauFacedUpCards.Count; index++)
        {
            var card = tableauFacedUpCards[index];
            // Each card is scored on its own copy of the list, since CalculateCardValue removes
            // cards from the list it gets; for faced-up ranks 3, 4 and 5, card 3 reaches 4 and
            // then 5, scoring 2 + 2 = 4.
            var value = (defaultValue + CalculateCardValue(card, new List<Card>(tableauFacedUpCards)));
            tableauFacedUpCardValues.Add(card,
                defaultValue + CalculateCardValue(card, new List<Card>(tableauFacedUpCards)));
            Debug.Log("Card " + card.rank + " Value " + value);
        }

        CalculateCandidateCardWeights();
    }

    private void CalculateCandidateCardWeights()
    {
        shuffledCardsWeights = new List<float>();

        foreach (var cardId in shuffledCards)
        {
            var maxWeightToLinkInTableau = 0f;
            foreach (var facedUpCard in tableauFacedUpCards)
            {
                maxWeightToLinkInTableau = Mathf.Max(maxWeightToLinkInTableau, tableauFacedUpCardValues[facedUpCard]);
            }

            // Weights depend only on whether the id's rank neighbours the target card's rank: with
            // difficultyFactor 0.5 and linkModifier 1, linked ids weigh 0.5 and others 1.5, so a
            // higher difficulty favours unlinked cards.
            if (IsLinked(cardConfigs[cardId - 1].rank, gameController.TargetCard.rank))
            {
                shuffledCardsWeights.Add((1 - difficultyFactor) * linkModifier);
            }
            else
            {
                shuffledCardsWeights.Add(1 + difficultyFactor);
            }
        }
    }

    public CardConfig DrawSpecificConfig(int rank, CardConfig.Suit suit)
    {
        var cardConfig = cardConfigs.Find(c => c.rank == rank && c.suit == suit);
        // Takes the matching config out of the shuffle so it is not dealt again.
        shuffledCards.Remove(cardConfig.id);
        return cardConfig;
    }

    /// <summary>
    /// Counts cards reachable by rank links in breadth-first order; each card is removed from cards
    /// when queued, so it is counted once and the walk is bounded.
    /// </summary>
    private float CalculateCardValue(Card card, List<Card> cards)
    {
        var count = 0f;
        var queue = new Queue<Card>();
        queue.Enqueue(card);

        do
        {
            card = queue.Dequeue();
            cards.Remove(card);
            foreach (var linked in LinkedCards(card, cards))
            {
                count += 1;
                queue.Enqueue(linked);
                cards.Remove(linked);
            }
        } while (queue.Count > 0);

        return count;
    }

    private List<Card> LinkedCards(Card card, List<Card> cards)
    {
        var linkedCards = new HashSet<Card>();
        var cardRankComparer = new CardRankComparer();
        foreach (var c in cards)
        {
            // The Contains check uses CardRankComparer, so a candidate is skipped when that
            // comparer matches it to a card already kept.
            if (IsLinked(card, c) && !linkedCards.Contains(c, cardRankComparer))
            {
                linkedCards.Add(c);
            }
        }

        return linkedCards.ToList();
    }

    private bool IsLinked(Card card1, Card card2)
    {
        return IsLinked(card1.rank, card2.rank);
    }

    private bool IsLinked(int rank1, int rank2)
    {
        // Ranks are neighbours when they differ by one modulo 13, so 13 and 1 link: (13 + 1) % 13
        // = 1 = 1 % 13.
        return (rank1 + 1) % 13 == rank2 % 13 || (rank1 - 1) % 13 == rank2 % 13;
    }
}
