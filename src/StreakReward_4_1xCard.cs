/*
 * Streak reward that inserts one card into the deck at a random place and reports the streak, with
 * a zero coin amount. Undo removes the cards added by the most recent Apply.
 */
using System.Collections.Generic;
using Norbevex.Foundation.Base;


// One card to row
public class StreakReward_4_1xCard : StreakReward {
    readonly int numberOfRewardCards = 1;

    public StreakReward_4_1xCard() : base(4) { }

    readonly List<Card> addedCards = new List<Card>();

    public override void Apply(GameController gameController) {
        addedCards.AddRange(new List<Card>(gameController.AddCardToDeckRandomPlace(numberOfRewardCards)));
        
        var gameMode = gameController.levelConfig.isChallengeLevel ? "core_challenge" : "core_campaign";
        
        ServiceLocator.Find<EventManager>().Propagate(new StreakDoneEvent(requiredAmount, gameMode, 0), this);
    }

    public override void UndoApply(GameController gameController) {
        var numberOfAddedCards = addedCards.Count;
        // Takes the newest numberOfRewardCards entries. Undo needs a prior Apply, because on an
        // empty list the start index is -1 and GetRange throws.
        var addedCardsInLastStreak = new List<Card>(addedCards.GetRange(numberOfAddedCards - numberOfRewardCards, numberOfRewardCards));
        addedCards.RemoveRange(numberOfAddedCards - numberOfRewardCards, numberOfRewardCards);
        gameController.UndoAddCardToDeckRandomPlace(addedCardsInLastStreak);
    }
}
