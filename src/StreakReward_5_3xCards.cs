using System.Collections.Generic;

// Three Cards to row
public class StreakReward_5_3xCards : StreakReward {
    /// <summary>
    /// Requires a streak of 5.
    /// </summary>
    public StreakReward_5_3xCards() : base(5) { }
    readonly int numberOfRewardCards = 3;
    List<Card> addedCards;

    public override void Apply(GameController gameController) {
        // Each Apply replaces the list, so only the latest batch can be undone.
        addedCards = new List<Card>(gameController.AddCardToDeckRandomPlace(numberOfRewardCards));
    }

    public override void UndoApply(GameController gameController) {
        // Called before any Apply, addedCards is still null.
        gameController.UndoAddCardToDeckRandomPlace(addedCards);
    }
}
