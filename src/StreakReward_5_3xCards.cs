using System.Collections.Generic;
using Norbevex.Foundation.Base;

// Three Cards to row
public class StreakReward_5_3xCards : StreakReward {
    /// <summary>
    /// Requires a streak of 5.
    /// </summary>
    public StreakReward_5_3xCards() : base(5) { }
    readonly int numberOfRewardCards = 3;
    readonly List<Card> addedCards = new List<Card>();

    public override void Apply(GameController gameController) {
        // Cards from every Apply accumulate, so each undo takes back the newest batch.
        addedCards.AddRange(gameController.AddCardToDeckRandomPlace(numberOfRewardCards));

        var gameMode = gameController.levelConfig.isChallengeLevel ? "core_challenge" : "core_campaign";

        ServiceLocator.Find<EventManager>().Propagate(new StreakDoneEvent(requiredAmount, gameMode, 0), this);
    }

    public override void UndoApply(GameController gameController) {
        // Called before any Apply, GetRange throws on the negative index.
        var addedCardsInLastStreak = addedCards.GetRange(addedCards.Count - numberOfRewardCards, numberOfRewardCards);
        addedCards.RemoveRange(addedCards.Count - numberOfRewardCards, numberOfRewardCards);
        gameController.UndoAddCardToDeckRandomPlace(addedCardsInLastStreak);
    }
}
