/*
 * Streak reward that inserts one wild card into the deck at a random place and reports the streak.
 * Undo passes the latest batch to the same undo call used for plain cards.
 */
using System.Collections.Generic;
using Norbevex.Foundation.Base;


// One {1} Card To Row
public class StreakReward_6_WildCard : StreakReward {
    public StreakReward_6_WildCard() : base(6) { }
    readonly int numberOfRewardWildCards = 1;

    readonly List<Card> addedCards = new List<Card>();

    public override void Apply(GameController gameController) {
        addedCards.AddRange(new List<Card>(gameController.AddWildCardToDeckRandomPlace(numberOfRewardWildCards)));

        var gameMode = gameController.levelConfig.isChallengeLevel ? "core_challenge" : "core_campaign";

        ServiceLocator.Find<EventManager>().Propagate(new StreakDoneEvent(requiredAmount, gameMode, 0), this);
    }

    public override void UndoApply(GameController gameController) {
        var numberOfAddedCards = addedCards.Count;
        // Removes the newest numberOfRewardWildCards entries. An Undo with no prior Apply gives a
        // start index of -1, and GetRange throws.
        var addedWildCardsInLastStreak = new List<Card>(addedCards.GetRange(numberOfAddedCards - numberOfRewardWildCards, numberOfRewardWildCards));
        addedCards.RemoveRange(numberOfAddedCards - numberOfRewardWildCards, numberOfRewardWildCards);
        gameController.UndoAddCardToDeckRandomPlace(addedWildCardsInLastStreak);
    }
}
