using System.Collections.Generic;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Configuration;
using UnityEngine;

/// <summary>
/// Rewards of a saga level. Each match pays the chunk's tableau credit for the streak so far. A
/// win adds the credits of the cards left in the deck and the level's entry value times the
/// configured reward modifier; a loss pays the tableau credits only.
/// </summary>
public class NormalLevelRewardController : RewardController
{
    private readonly StatsController statsController;
    private readonly GameController gameController;
    private readonly GameSettings gameSettings;
    private readonly HudStarBar hudStarBar;

    private float rewardModifier;
    private float entryValue;
    private List<int> tableauCreditSequence;
    private List<int> drawPileCreditSequence;
    private int streakNumber;
    private float creditsCollected;
    private float actualRewardAmount;
    private float winReward;
    private bool isDisabledExternally;

    public NormalLevelRewardController(StatsController statsController, GameController gameController, GameSettings gameSettings, HudStarBar hudStarBar)
    {
        this.statsController = statsController;
        this.gameController = gameController;
        this.gameSettings = gameSettings;
        this.hudStarBar = hudStarBar;

        ServiceLocator.Find<ConfigurationManager>().Configure(this);
    }

    public void Init(ChunkManager chunkManager)
    {
        tableauCreditSequence = chunkManager.CurrentChunkTableauCreditRewardSequence();
        drawPileCreditSequence = chunkManager.CurrentChunkDrawPileRewardSequence();
        // The entry value the star bar takes its thresholds from.
        entryValue = ServiceLocator.Find<LevelManager>().EntryValueCurrentLevel() * chunkManager.CurrentChunk().config.chunkModifier;

        hudStarBar.Init(this, gameSettings);
    }

    public void AddCoinReward(int amount)
    {
        ServiceLocator.Find<ConsumableInventory>().Add(new ConsumableCoin(), amount);
        statsController.AddScore(amount);
    }

    /// <summary>
    /// The streak counts from 1, and every match past the end of the sequence earns its last
    /// value: [1,2,3] pays 1, 2, 3, 3, ...
    /// </summary>
    public void CalculateScoreForMatch(Card card)
    {
        if (isDisabledExternally) return;

        ++streakNumber;
        int credit = tableauCreditSequence[Mathf.Min(streakNumber, tableauCreditSequence.Count) - 1];
        AddCoinReward(credit);
        ServiceLocator.Find<EventManager>().Propagate(new CardMatchScoreAppliedEvent(card, streakNumber, credit), this);
    }

    public void ResetStreakNumber()
    {
        streakNumber = 0;
        ServiceLocator.Find<SoundManager>().ResetStreak();
    }

    public void SetRewardModifier(float rewardModifier)
    {
        this.rewardModifier = rewardModifier;
    }

    /// <summary>
    /// A normal level has no mission, so only isWon counts.
    /// </summary>
    public void CalculateRewardAmount(bool isWon, bool isLevelCleared, bool isChallengeCleared)
    {
        if (isWon)
        {
            creditsCollected = DrawPileCredit() + statsController.TableauCredits();
            actualRewardAmount = winReward = creditsCollected + entryValue * rewardModifier;
        }
        else
        {
            actualRewardAmount = creditsCollected = statsController.TableauCredits();
        }
    }

    private int DrawPileCredit()
    {
        var total = 0;
        for (var i = 0; i < gameController.DeckCards().Count; i++)
        {
            total += GetDrawPileRewardForIndex(i);
        }

        return total;
    }

    public int GetDrawPileRewardForIndex(int index)
    {
        return drawPileCreditSequence[Mathf.Min(index, drawPileCreditSequence.Count - 1)];
    }

    public float ActualRewardAmount() => actualRewardAmount;

    public float CreditsCollected() => creditsCollected;

    public float WinReward() => winReward;

    /// <summary>
    /// While off, matches earn nothing and the star bar is hidden.
    /// </summary>
    public void SetActiveness(bool isActive)
    {
        isDisabledExternally = !isActive;
        hudStarBar.gameObject.SetActive(isActive);
    }

    public HudStarBar HudStarBar() => hudStarBar;

    public float RewardModifier() => rewardModifier;
}
