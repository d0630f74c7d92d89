/*
 * Picks card configs for tableau and deck draws from seeded random pools. Init loads 52 normal and
 * 6 big configs, seeds Unity's Random from the current level, reads the factors, and fills
 * shuffledCards and shuffledBigCards with every id in random order. Draws take ids out, and a pool
 * that empties is refilled. Face-up, discard, face-up-change and undo callbacks recompute a chain
 * value for each face-up tableau card and then a weight for each undrawn id. DrawForDeck draws by
 * those weights and favours ranks next to a face-up card; the other draws take the pool front, a
 * linked card or a filtered subset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Configuration;
using Solitaire.Utiltiy.Base;
using UnityEngine;
using Random = UnityEngine.Random;

public class Dealer_DeterministicAlgorithm : MonoBehaviour
{
    /// <summary>
    /// Base added to every face-up card's chain value, so a card with no links still has value 2.
    /// </summary>
    private readonly float defaultValue = 2f;

    /// <summary>
    /// Used only when the level config's difficultyFactor is negative.
    /// </summary>
    public float globalDifficultyFactor;
    /// <summary>
    /// Used only when the level config's unlinkedFactor is negative.
    /// </summary>
    public float globalUnlinkedFactor = 0.01f;
    
    public List<CardConfig> cardConfigs;
    public List<CardConfigBig> bigCardConfigs;

    private GameController gameController;
    private CardConfigsController cardConfigController;
    private TableauController tableauController;
    private MissionController missionController;

    /// <summary>
    /// Replaced with a fresh snapshot of the tableau's face-up cards on every recompute.
    /// </summary>
    public List<Card> tableauFacedUpCards = new List<Card>();
    
    /// <summary>
    /// Ids of normal cards not yet drawn in this cycle, in shuffled order. Lookups use
    /// cardConfigs[id - 1], so config i must carry id i + 1.
    /// </summary>
    private List<int> shuffledCards = new List<int>();
    private List<int> shuffledBigCards = new List<int>();
    /// <summary>
    /// Null until CalculateCandidateCardWeights first runs.
    /// </summary>
    private List<float> shuffledCardsWeights;

    /// <summary>
    /// CalculateCandidateCardWeights looks up every current face-up card here, so it must be
    /// rebuilt for the same face-up set before the weights are computed.
    /// </summary>
    private Dictionary<Card, float> tableauFacedUpCardValues;
    
    private float difficultyFactor;
    private float unlinkedFactor;
    /// <summary>
    /// Rope, challenge and butterfly factors stay 0 until set, and then their bonus adds nothing.
    /// </summary>
    private float ropeFactor;
    private float challengeFactor;
    private float butterflyFactor;

    private void Awake() => ServiceLocator.Find<ConfigurationManager>().Configure(this);

    /// <summary>
    /// The controllers and configs must be in place before the random seed, the factors and the
    /// shuffles, because Shuffle reads cardConfigs and bigCardConfigs.
    /// </summary>
    public void Init(GameController gameController, TableauController tableauController,
        CardConfigsController cardConfigController,
        MissionController missionController)
    {
        this.gameController = gameController;
        this.tableauController = tableauController;
        this.cardConfigController = cardConfigController;
        this.missionController = missionController;

        // Config i is taken from Find(i) for i from 0 to 51.
        cardConfigs = new List<CardConfig>(52);
        for (var i = 0; i < 52; i++)
        {
            cardConfigs.Add(cardConfigController.Find(i));
        }
        
        bigCardConfigs = new List<CardConfigBig>(6);
        for (var i = 0; i < 6; i++)
        {
            bigCardConfigs.Add(cardConfigController.FindBig(i));
        }

        gameController.AddOnFaceUpCardListener((card, action) =>
        {
            CalculateTableauCardsValue();
        });
        
        gameController.AddOnDiscardFromTableauListener((card, action) =>
        {
            CalculateTableauCardsValue();
        });
        
        // Plain assignment, so this replaces any handler already stored in onFaceUpCardsChanged.
        gameController.tableauController.onFaceUpCardsChanged = () =>
        {
            CalculateTableauCardsValue();
        };

        gameController.onUndo = () =>
        {
            CalculateTableauCardsValue();
        };

        // Seeding comes before both shuffles, so their order follows the level's seed.
        InitRandomSeed();
        InitFactors();
        Shuffle();
        ShuffleBigCards();
    }

    private void InitRandomSeed()
    {
        var seedController = new LevelRandomSeedController();

        Random.InitState(seedController.GetSeedForLevel(ServiceLocator.Find<LevelManager>().CurrentLevel()));
    }

    /// <summary>
    /// A negative config value means the global default is used; 0 counts as a real setting. For
    /// example, a level difficultyFactor of -1 falls back to globalDifficultyFactor.
    /// </summary>
    private void InitFactors()
    {
        var levelConfig = ServiceLocator.Find<LevelManager>().CurrentLevel().config;

        if (levelConfig.difficultyFactor >= 0f)
        {
            SetDifficultyFactor(levelConfig.difficultyFactor);
        }
        else
        {
            SetDifficultyFactor(globalDifficultyFactor);
        }
        
        if (levelConfig.unlinkedFactor >= 0f)
        {
            SetUnlinkedFactor(levelConfig.unlinkedFactor);
        }
        else
        {
            SetUnlinkedFactor(globalUnlinkedFactor);
        }

        // On other levels challengeFactor keeps its earlier value, 0 by default.
        if (levelConfig.isChallengeLevel) 
            SetChallengeFactor(ServiceLocator.Find<PyramidManager>().CurrentPyramid().Config.challengeFactor);
    }

    /// <summary>
    /// Each face-up card is valued at 2 plus the number of cards reached through its link chain.
    /// For face-up plain ranks 5, 6 and 7, the 5 reaches 6 and then 7, so its value is 2 + 2 = 4.
    /// </summary>
    private void CalculateTableauCardsValue()
    {
        tableauFacedUpCardValues = new Dictionary<Card, float>();
        tableauFacedUpCards = new List<Card>(tableauController.FacedUpCards());
        
        foreach (var card in tableauFacedUpCards)
        {
            // A fresh copy is passed each time because CalculateCardValue removes cards from the
            // list it is given.
            tableauFacedUpCardValues.Add(card,
                defaultValue + CalculateCardValue(card, new List<Card>(tableauFacedUpCards)));
        }
        
        CalculateCandidateCardWeights();
    }

    /// <summary>
    /// Computes one weight for each undrawn id, in pool order. maxCardValue is the highest value
    /// among all face-up cards, not only the linked ones.
    /// </summary>
    private void CalculateCandidateCardWeights()
    {
        shuffledCardsWeights = new List<float>();

        tableauFacedUpCards = new List<Card>(tableauController.FacedUpCards());
        
        foreach (var cardId in shuffledCards)
        {
            var hasLink = false;
            var hasChallenge = false;
            var linkedAcrossRope = false;
            var linkedWithButterfly = false;
            float maxCardValue = 0f;
            float cardWeight;
            
            foreach (var card in tableauFacedUpCards)
            {
                // Compares only the face-up card's rank field, so a big card's rank2 is not tested
                // here.
                if (IsLinked(cardConfigs[cardId - 1].rank, card.rank))
                {
                    hasLink = true;
                
                    // Counts as across a rope only when the connected card is itself face up.
                    if (tableauController.IsACardConnectedTo(card))
                    {
                        var connectedCard = tableauController.ConnectedCardTo(card);

                        if (tableauFacedUpCards.Contains(connectedCard))
                            linkedAcrossRope = true;
                    }

                    // Adds the challenge bonus only while a mission exists, is unsatisfied, and
                    // the linked face-up card fits its current step.
                    if (missionController != null && !missionController.IsSatisfied() && missionController.IsCardSatisfiesCurrentStep(card))
                        hasChallenge = true;

                    if (card.isButterfly)
                        linkedWithButterfly = true;
                }

                maxCardValue = Mathf.Max(maxCardValue, tableauFacedUpCardValues[card]);
            }

            if (hasLink)
            {
                // With difficultyFactor 0.2 and maxCardValue 4, a linked id weighs 0.8 × 4 = 3.2,
                // and ropeFactor 0.5 would add 2.0.
                cardWeight = (1f - difficultyFactor) * maxCardValue;
                
                if (linkedAcrossRope)
                    cardWeight += ropeFactor * maxCardValue;

                if (hasChallenge)
                    cardWeight += challengeFactor * maxCardValue;

                if (linkedWithButterfly)
                    cardWeight += butterflyFactor * maxCardValue;
            }
            else
            {
                // With difficultyFactor 0.2 and unlinkedFactor 0.01, an unlinked id weighs 0.6 ×
                // 0.01 = 0.006, far below a linked one.
                cardWeight = (0.4f + difficultyFactor) * unlinkedFactor;
            }

            // shuffledCardsWeights[i] belongs to shuffledCards[i]. Other draws change shuffledCards
            // without a recompute, so DrawForDeck recomputes before it draws.
            shuffledCardsWeights.Add(cardWeight);
        }
    }
    
    public CardConfig DrawForDeck()
    {
        CalculateCandidateCardWeights();
        // Index chosen by MathExtra.WeightedRandomIndex over the weights aligned with
        // shuffledCards.
        var drawn = MathExtra.WeightedRandomIndex(shuffledCardsWeights);
        
        var result = cardConfigs[shuffledCards[drawn] - 1];
        shuffledCards.RemoveAt(drawn);

        if (shuffledCards.Count == 0)
        {
            // Refills with all 52 ids when the last one is drawn.
            Shuffle();
        }
        
        // Recomputes so the weights match the shortened or refilled pool.
        CalculateCandidateCardWeights();
        
        return result;
    }

    /// <summary>
    /// Takes the front of the pool with no weighting.
    /// </summary>
    public CardConfig DrawForMoreCards()
    {
        var result = cardConfigs[shuffledCards[0] - 1];
        
        shuffledCards.RemoveAt(0);

        if (shuffledCards.Count == 0)
        {
            Shuffle();
        }
        
        return result;
    }

    public CardConfig DrawForTableau<T>(T card) where T : Card
    {
        CardConfig result;
        
        if (card is BigCard)
        {
            // Big ids map to their list index by subtracting 61, so id 61 gives index 0.
            result = bigCardConfigs[shuffledBigCards[0] - 61];
            shuffledBigCards.RemoveAt(0);

            if (shuffledBigCards.Count == 0)
            {
                ShuffleBigCards();
            }
        }
        else
        {
            result = cardConfigs[shuffledCards[0] - 1];
            shuffledCards.RemoveAt(0);

            if (shuffledCards.Count == 0)
            {
                Shuffle();
            }
        }

        return result;
    }

    public CardConfig DrawForMissionStep(Card card, Step step)
    {
        // Only the first condition is read, unless it is a rank condition; that case also reads a
        // second condition, so the step needs at least two.
        var stepCondition = step.Conditions()[0];

        switch (stepCondition)
        {
            case SuitCondition suitCondition:
                var cardsWithSuit = CardsWithSuitOf(card, suitCondition.RequiredSuit());
                return DrawForTableauFromCards(card, cardsWithSuit);
            case ColorCondition colorCondition:
                var cardsWithColor = CardsWithColorOf(card, colorCondition.RequiredColor());
                return DrawForTableauFromCards(card, cardsWithColor);
            case NeutralCondition _:
                return DrawForTableau(card);
            case RankCondition rankCondition:
                var cardsWithRank = CardsWithRankOf(card, rankCondition.RequiredRank());

                var secondStepCondition = step.Conditions()[1];
                switch (secondStepCondition)
                {
                    case SuitCondition secondSuitCondition:
                        return DrawForTableauFromCards(card, cardsWithRank.FindAll(x => x.suit == secondSuitCondition.RequiredSuit()));
                    case ColorCondition secondColorCondition:
                        return DrawForTableauFromCards(card, cardsWithRank.FindAll(x => x.color == secondColorCondition.RequiredColor()));
                    case NeutralCondition _:
                        return DrawForTableauFromCards(card, cardsWithRank);
                    default:
                        return DrawForTableau(card);
                }
            default:
                return DrawForTableau(card);
        }
    }

    /// <summary>
    /// If no undrawn card matches, the pool is refilled and searched once more. A full pool holds
    /// every config, so the second search finds any match that exists at all. Big cards match on
    /// either of their two ranks.
    /// </summary>
    private List<CardConfig> CardsWithRankOf(Card card, int rank)
    {
        List<CardConfig> result;
        
        if (card is BigCard)
        {
            result = new List<CardConfig>(bigCardConfigs.FindAll(x => shuffledBigCards.Contains(x.id) && (x.rank == rank || x.rank2 == rank)));
            if (result.Count == 0)
            {
                ShuffleBigCards();
                result = new List<CardConfig>(bigCardConfigs.FindAll(x => shuffledBigCards.Contains(x.id) && (x.rank == rank || x.rank2 == rank)));
            }
        }
        else
        {
            result = new List<CardConfig>(cardConfigs.FindAll(x => shuffledCards.Contains(x.id) && x.rank == rank));
            if (result.Count == 0)
            {
                Shuffle();
                result = new List<CardConfig>(cardConfigs.FindAll(x => shuffledCards.Contains(x.id) && x.rank == rank));
            }
        }

        return result;
    }
    
    /// <summary>
    /// Same refill-and-retry search as CardsWithRankOf, filtered by suit.
    /// </summary>
    private List<CardConfig> CardsWithSuitOf(Card card, CardConfig.Suit suit)
    {
        List<CardConfig> result;
        
        if (card is BigCard)
        {
            result = new List<CardConfig>(bigCardConfigs.FindAll(x => shuffledBigCards.Contains(x.id) && x.suit == suit));
            if (result.Count == 0)
            {
                ShuffleBigCards();
                result = new List<CardConfig>(bigCardConfigs.FindAll(x => shuffledBigCards.Contains(x.id) && x.suit == suit));
            }
        }
        else
        {
            result = new List<CardConfig>(cardConfigs.FindAll(x => shuffledCards.Contains(x.id) && x.suit == suit));
            if (result.Count == 0)
            {
                Shuffle();
                result = new List<CardConfig>(cardConfigs.FindAll(x => shuffledCards.Contains(x.id) && x.suit == suit));
            }
        }

        return result;
    }
    
    /// <summary>
    /// Same refill-and-retry search as CardsWithRankOf, filtered by color.
    /// </summary>
    private List<CardConfig> CardsWithColorOf(Card card, CardConfig.Color color)
    {
        List<CardConfig> result;
        
        if (card is BigCard)
        {
            result = new List<CardConfig>(bigCardConfigs.FindAll(x => shuffledBigCards.Contains(x.id) && x.color == color));
            if (result.Count == 0)
            {
                ShuffleBigCards();
                result = new List<CardConfig>(bigCardConfigs.FindAll(x => shuffledBigCards.Contains(x.id) && x.color == color));
            }
        }
        else
        {
            result = new List<CardConfig>(cardConfigs.FindAll(x => shuffledCards.Contains(x.id) && x.color == color));
            if (result.Count == 0)
            {
                Shuffle();
                result = new List<CardConfig>(cardConfigs.FindAll(x => shuffledCards.Contains(x.id) && x.color == color));
            }
        }
        
        return result;
    }
    
    /// <summary>
    /// Picks a random config from the candidates and removes it from the matching pool by id rather
    /// than by position.
    /// </summary>
    private CardConfig DrawForTableauFromCards<T>(T card, List<CardConfig> source) where T : Card
    {
        CardConfig result;
        
        if (card is BigCard)
        {
            result = source.RandomOne();
            shuffledBigCards.Remove(result.id);

            if (shuffledBigCards.Count == 0)
            {
                ShuffleBigCards();
            }
        }
        else
        {
            result = source.RandomOne();
            shuffledCards.Remove(result.id);

            if (shuffledCards.Count == 0)
            {
                Shuffle();
            }
        }

        return result;
    }

    /// <summary>
    /// A big target is dealt as an ordinary tableau draw. Otherwise the earliest undrawn config in
    /// shuffled order that links to card is taken, with a front-of-pool draw when none links.
    /// </summary>
    public CardConfig DrawLinkedToForTableau<T>(T targetCard, Card card) where T : Card
    {
        CardConfig result;

        if (targetCard is BigCard)
        {
            result = DrawForTableau(targetCard);
        }
        else
        {
            var linkedCards = LinkedCardsTo(card);
            if (linkedCards.Count == 0)
            {
                result = DrawForTableau(targetCard);
            }
            else
            {
                result = linkedCards.First();
                shuffledCards.Remove(result.id);

                if (shuffledCards.Count == 0)
                {
                    Shuffle();
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Takes the earliest linked undrawn config in shuffled order; when none links, it falls back
    /// to the weighted DrawForDeck.
    /// </summary>
    public CardConfig DrawLinkedToForDeck(Card card)
    {
        CardConfig result;

        var linkedCards = LinkedCardsTo(card);
        if (linkedCards.Count == 0)
        {
            result = DrawForDeck();
        }
        else
        {
            result = linkedCards.First();
            
            shuffledCards.Remove(result.id);

            if (shuffledCards.Count == 0)
            {
                Shuffle();
            }
        }
        
        return result;
    }

    /// <summary>
    /// For a big card, configs linked to rank2 are appended, so a config next to both ranks appears
    /// twice.
    /// </summary>
    private List<CardConfig> LinkedCardsTo(Card card)
    {
        var result = LinkedCardsTo(card.rank);

        if (card is BigCard bigCard)
        {
            result.AddRange(LinkedCardsTo(bigCard.rank2));
        }

        return result;
    }

    /// <summary>
    /// Returns linked configs in pool order.
    /// </summary>
    private List<CardConfig> LinkedCardsTo(int rank)
    {
        return shuffledCards.Where(index => IsLinked(rank, cardConfigs[index - 1].rank))
            .Select(i => cardConfigs[i - 1])
            .ToList();
    }
    
    /// <summary>
    /// Draws random indexes from 0 to 51 and keeps each id the first time it appears. The loop ends
    /// only when 52 distinct ids are collected, so it needs 52 configs with distinct ids.
    /// </summary>
    private void Shuffle()
    {
        shuffledCards = new List<int>(52);
        do
        {
            var id = cardConfigs[Random.Range(0, 52)].id;
            if (!shuffledCards.Contains(id))
            {
                shuffledCards.Add(id);
            }
        } while (shuffledCards.Count < 52);
    }
    
    /// <summary>
    /// Same rejection fill for the 6 big configs, which need 6 distinct ids.
    /// </summary>
    private void ShuffleBigCards()
    {
        shuffledBigCards = new List<int>(6);
        do
        {
            var id = bigCardConfigs[Random.Range(0, 6)].id;
            if (!shuffledBigCards.Contains(id))
            {
                shuffledBigCards.Add(id);
            }
        } while (shuffledBigCards.Count < 6);
    }
    
    /// <summary>
    /// Finds the config by rank and suit and takes its id out of the pool, so it is not dealt again
    /// this cycle. Remove does nothing if the id is already gone.
    /// </summary>
    public CardConfig DrawSpecificConfig(Card card)
    {
        var result = cardConfigs.Find(c => c.rank == card.rank && c.suit == card.suit);
        shuffledCards.Remove(result.id);

        return result;
    }
    
    /// <summary>
    /// Takes nothing out of shuffledBigCards, so the pool can still deal this big config.
    /// </summary>
    public CardConfigBig DrawSpecificConfig(BigCard card)
    {
        return bigCardConfigs.Find(c => c.rank == card.rank && c.suit == card.suit);
    }
    
    public CardConfig DrawSpecificConfig(LevelConfig.CardEditorData config)
    {
        if (config.type == nameof(BigCard))
        {
            // Builds a throwaway BigCard only to carry the rank and suit for the lookup.
            return DrawSpecificConfig(new BigCard(0) {rank = config.rank, suit = config.suit});
        }

        return DrawSpecificConfig(config.rank, config.suit);
    }
    
    public CardConfig DrawSpecificConfig(int rank, CardConfig.Suit suit)
    {
        var result = cardConfigs.Find(c => c.rank == rank && c.suit == suit);
        shuffledCards.Remove(result.id);

        return result;
    }
    
    /// <summary>
    /// Refills the full 52-id pool, dropping any partly drawn order, then realigns the weights.
    /// </summary>
    public void ShuffleCardsForMoreCards()
    {
        Shuffle();
        CalculateCandidateCardWeights();
    }

    /// <summary>
    /// Breadth-first walk over link chains; each linked card found adds 1 and leaves the cards list,
    /// so it is counted once. The cards list is consumed.
    /// </summary>
    private float CalculateCardValue(Card card, List<Card> cards)
    {
        var value = 0f;

        var cardsToBeChecked = new Queue<Card>();
        cardsToBeChecked.Enqueue(card);

        do
        {
            card = cardsToBeChecked.Dequeue();
            // Removes the card being expanded so it can't be linked and counted again. The start
            // card therefore never counts toward its own value.
            cards.Remove(card);

            var linkedCards = LinkedCards(card, cards);

            foreach (var linkedCard in linkedCards)
            {
                value++;
                cardsToBeChecked.Enqueue(linkedCard);
                cards.Remove(linkedCard);
            }
        } while (cardsToBeChecked.Count > 0);

        return value;
    }
    
    private List<Card> LinkedCards(Card card, List<Card> cards)
    {
        // The rank comparer keeps one card from each group of matching ranks; two face-up 6s
        // linked to a 5 add only 1 at that step.
        var result = new HashSet<Card>(new CardRankComparer());

        foreach (var card2 in cards)
        {
            if (IsLinked(card, card2) && !result.Contains(card2))
            {
                result.Add(card2);
            }
        }

        return result.ToList();
    }
    
    /// <summary>
    /// A big card links when either of its ranks is next to any rank of the other card.
    /// </summary>
    private bool IsLinked(Card card1, Card card2)
    {
        switch (card1)
        {
            case BigCard bigCard1 when card2 is BigCard bigCard2:
                return IsLinked(bigCard1.rank, bigCard2.rank) || IsLinked(bigCard1.rank, bigCard2.rank2)
                    || IsLinked(bigCard1.rank2, bigCard2.rank) || IsLinked(bigCard1.rank2, bigCard2.rank2);
            
            case BigCard bigCard1:
                return IsLinked(bigCard1.rank, card2.rank) || IsLinked(bigCard1.rank2, card2.rank);
            
            default:
            {
                return card2 is BigCard bigCard2 ? 
                    IsLinked(card1.rank, bigCard2.rank) || IsLinked(card1.rank, bigCard2.rank2) : 
                    IsLinked(card1.rank, card2.rank);
            }
        }
    }
    
    private bool IsLinked(int rank1, int rank2)
    {
        // Ranks link when they differ by one modulo 13, so the ends wrap: for 13 and 1, (13 + 1) %
        // 13 = 1 equals 1 % 13. Equal ranks never link.
        return (rank1 + 1) % 13 == rank2 % 13 || (rank1 - 1) % 13 == rank2 % 13;
    }
    
    private void SetDifficultyFactor(float difficultyFactor)
    {
        this.difficultyFactor = difficultyFactor;
    }
    
    private void SetUnlinkedFactor(float unlinkedFactor)
    {
        this.unlinkedFactor = unlinkedFactor;
    }

    /// <summary>
    /// Public setter; the rope bonus stays 0 until this is called.
    /// </summary>
    public void SetRopeFactor(float ropeFactor)
    {
        this.ropeFactor = ropeFactor;
    }

    private void SetChallengeFactor(float challengeFactor)
    {
        this.challengeFactor = challengeFactor;
    }

    /// <summary>
    /// Public setter; the butterfly bonus stays 0 until this is called.
    /// </summary>
    public void SetButterflyFactor(float butterflyFactor)
    {
        this.butterflyFactor = butterflyFactor;
    }
}

/// <summary>
/// Treats cards as equal when they share a rank, counting both ranks of a big card. This is not
/// transitive: a big card with ranks 3 and 5 equals a plain 3 and a plain 5, which differ from each
/// other.
/// </summary>
internal class CardRankComparer : IEqualityComparer<Card>
{
    public bool Equals(Card x, Card y)
    {
        if (ReferenceEquals(x, y)) return true;

        if (x is null || y is null) return false;

        switch (x)
        {
            case BigCard bigCardX when y is BigCard bigCardY:
                return bigCardX.rank == bigCardY.rank || bigCardX.rank == bigCardY.rank2 || bigCardX.rank2 == bigCardY.rank || bigCardX.rank2 == bigCardY.rank2;
            case BigCard bigCardX:
                return bigCardX.rank == y.rank || bigCardX.rank2 == y.rank;
            default:
            {
                return y is BigCard bigCardY ? 
                    x.rank == bigCardY.rank || x.rank == bigCardY.rank2 : 
                    x.rank == y.rank;
            }
        }
    }

    // A big card equals cards of either of its ranks, so only one shared hash keeps equal cards
    // together.
    public int GetHashCode(Card obj) => 0;
}
