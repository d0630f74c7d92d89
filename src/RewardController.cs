/// <summary>
/// The coins and stars of one level kind: coins per match from the chunk's credit sequence, points
/// for the draw pile left at a win, and the win or lose reward scaled by the configured modifier.
/// </summary>
public interface RewardController
{
    void Init(ChunkManager chunkManager);

    void AddCoinReward(int amount);

    void CalculateScoreForMatch(Card card);

    void ResetStreakNumber();

    void SetRewardModifier(float rewardModifier);

    void CalculateRewardAmount(bool isWon, bool isLevelCleared, bool isChallengeCleared);

    float ActualRewardAmount();

    float CreditsCollected();

    float WinReward();

    int GetDrawPileRewardForIndex(int index);

    void SetActiveness(bool isActive);

    HudStarBar HudStarBar();

    float RewardModifier();
}
