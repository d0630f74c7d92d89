/*
 * Streak reward that grants coins scaled by the current chunk's modifier and reports that amount;
 * undo leaves the granted coins in place.
 */
using Norbevex.Foundation.Base;
using UnityEngine;


// Coin 
public class StreakReward_5_Coin : StreakReward {
    public StreakReward_5_Coin() : base(5) { }
    readonly int coinBaseRewardAmount = 100;

    public override void Apply(GameController gameController) {
        var chunkModifier = ServiceLocator.Find<ChunkManager>().CurrentChunk().config.chunkModifier;
        // Rounded up, e.g. a modifier of 1.234 gives 123.4 and so 124 coins.
        var rewardAmount = Mathf.CeilToInt(coinBaseRewardAmount * chunkModifier);
        gameController.AddCoinReward(rewardAmount);

        var gameMode = gameController.levelConfig.isChallengeLevel ? "core_challenge" : "core_campaign";
        ServiceLocator.Find<EventManager>().Propagate(new StreakDoneEvent(requiredAmount, gameMode, rewardAmount), this);
    }

    public override void UndoApply(GameController gameController) { }
}
