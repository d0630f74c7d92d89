using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One level as the level editor saves it: the tableau, the deck, the dealing factors, the variant
/// flags, and on challenge levels the mission. A level with neither tableau cards nor a deck is a
/// lucky-wheel node of the map.
/// </summary>
public class LevelConfig : ScriptableObject
{
    /// <summary>
    /// One card of the tableau or of a predefined deck. A rank of 0 leaves the value to the dealer.
    /// type names the Card class; counter, number, direction and requiredFlowers are read only by
    /// the bomb, purple X, value changer and bird cards.
    /// </summary>
    [Serializable]
    public class CardEditorData
    {
        public int id;
        public Vector3 position;
        public Vector3 rotation;
        public List<int> hides = new List<int>();
        public bool isFacedUp;
        public bool isFlower;
        public int birdCardId;
        public bool isButterflySlot;
        public int rank;
        public CardConfig.Suit suit;
        public string type = nameof(NormalCard);
        public int counter;
        public int number;
        public ValueChangerCard.Direction direction;
        public int requiredFlowers;

        public Type GetCardType()
        {
            return Type.GetType(type);
        }

        public Card ConvertToGameCard()
        {
            return (Card)Activator.CreateInstance(GetCardType(), this);
        }
    }

    public enum MissionCondition
    {
        Any,
        Suit,
        Color
    }

    /// <summary>
    /// One step of the mission: a rank of 0 accepts any rank, and condition says whether the suit
    /// or the color must match as well.
    /// </summary>
    [Serializable]
    public class MissionStepEditorData
    {
        public int rank;
        public MissionCondition condition;
        public CardConfig.Suit suit;
        public CardConfig.Color color;
    }

    public int id;
    public int chunkId;
    public int levelIndex;
    public bool isChallengeLevel;
    public int pyramidId;
    public int difficultyPresenter;

    /// <summary>
    /// A negative factor means the dealer's global one.
    /// </summary>
    public float difficultyFactor = -1f;
    public float unlinkedFactor = -1f;
    public int minLinkedCardsInTableau;
    public int minSolvableSeriesCount;
    public bool isDrawCardsLinked;

    public int drawPileNumber;
    public List<CardEditorData> drawPileCards = new List<CardEditorData>();
    public List<CardEditorData> cardPriorities = new List<CardEditorData>();

    public bool isHorizontalScrollingLevel;
    public bool isButterflyLevel;
    public bool isLockCloud;
    public List<LockCloudConfig> lockCloudConfig = new List<LockCloudConfig>();

    public List<MissionStepEditorData> mission = new List<MissionStepEditorData>();

    /// <summary>
    /// The StreakReward class the level rewards streaks with.
    /// </summary>
    public string streakReward = nameof(StreakReward_4_1xCard);

    public Mission ConvertToInGameMission()
    {
        var steps = new List<Step>();
        foreach (var stepData in mission)
        {
            var step = new Step();
            // A rank step always carries a second condition, as MissionStreakBar reads one.
            if (stepData.rank != 0)
            {
                step.AddCondition(new RankCondition(stepData.rank));
            }

            switch (stepData.condition)
            {
                case MissionCondition.Suit:
                    step.AddCondition(new SuitCondition(stepData.suit));
                    break;
                case MissionCondition.Color:
                    step.AddCondition(new ColorCondition(stepData.color));
                    break;
                default:
                    step.AddCondition(new NeutralCondition());
                    break;
            }

            steps.Add(step);
        }

        return new Mission(steps);
    }

    public StreakReward ConvertToStreakReward()
    {
        return (StreakReward)Activator.CreateInstance(Type.GetType(streakReward));
    }

    public bool IsLuckyLevel()
    {
        return cardPriorities.Count == 0 && drawPileNumber == 0 && drawPileCards.Count == 0;
    }
}
