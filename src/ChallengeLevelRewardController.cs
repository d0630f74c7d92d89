/*
 * Pays coins during a challenge level and works out the end-of-level reward. Init must run before
 * scoring, because it copies the chunk's tableau and draw-pile credit sequences and derives
 * entryValue. Each tableau match pays the sequence value for the current streak.
 * CalculateRewardAmount then fills the credit, clearance and total fields that the getters expose.
 * On a win the star bar is scored from the share of used draw-pile cards, and the stars it reports
 * set the coin modifier for both payouts.
 */
using System.Collections.Generic;

using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Configuration;

using UnityEngine;

public class ChallengeLevelRewardController : RewardController
{
    public float rewardModifier;

    /// <summary>
    /// Matches in the current streak; ResetStreakNumber sets it back to 0.
    /// </summary>
    private int streakNumber;
    public float actualRewardAmount;
    public float creditsCollected;
    public float levelClearanceReward;
    public float winReward;
    public float loseReward;

    public HudStarBar hudStarBar;

    private List<int> tableauCreditSequence;
    private List<int> drawPileCreditSequence;
    private readonly StatsController statsController;
    private readonly GameController gameController;
    private readonly GameSettings gameSettings;
    private PyramidConfig config;
    private int entryValue;

    private bool isLevelCleared;
    private bool isChallengeCleared;

    private LevelManager levelManager;
    private PyramidManager pyramidManager;

    // Temp holders
    public float levelClearenceRewardWin;
    public float challengeClearenceRewardWin;
    public float levelClearenceRewardLose;
    public float challengeClearenceRewardLose;

    private bool isDisabledExternally;

    public ChallengeLevelRewardController( StatsController statsController, GameController gameController, GameSettings gameSettings, HudStarBar hudStarBar )
    {
        this.statsController = statsController;
        this.gameController = gameController;
        this.gameSettings = gameSettings;
        this.hudStarBar = hudStarBar;

        ServiceLocator.Find<ConfigurationManager>().Configure( this );
    }

    public void Init( ChunkManager chunkManager )
    {
        tableauCreditSequence = new List<int>( chunkManager.CurrentChunkTableauCreditRewardSequence() );
        drawPileCreditSequence = new List<int>( chunkManager.CurrentChunkDrawPileRewardSequence() );

        levelManager = ServiceLocator.Find<LevelManager>();
        pyramidManager = ServiceLocator.Find<PyramidManager>();

        var level = levelManager.CurrentLevel();
        var pyramid = pyramidManager.CurrentPyramid();

        config = pyramid.config;

        // Example: entryBasePrice 100 with row modifier 1.255 gives 125.5, floored to 125.
        entryValue = Mathf.FloorToInt( pyramid.config.entryBasePrice * pyramidManager.GetRowModifierOfLevel( level.id ) );

        hudStarBar.Init( this, gameSettings );
    }

    public void AddCoinReward( int amount )
    {
        ServiceLocator.Find<ConsumableInventory>().Add( new ConsumableCoin(), amount );
        statsController.AddScore( amount );
    }

    public void CalculateScoreForMatch( Card card )
    {
        ++streakNumber;

        int result;
        // Streak n pays element n - 1, and every match past the end pays the last element; an
        // empty sequence throws ArgumentOutOfRangeException. Example: [1, 2, 3] pays 1, 2, 3, 3,
        // 3.
        if ( streakNumber < tableauCreditSequence.Count )
        {
            result = tableauCreditSequence[streakNumber - 1];
        }
        else
        {
            result = tableauCreditSequence[tableauCreditSequence.Count - 1];
        }

        // Coins go to the inventory and the same amount to the score before the event is sent.
        AddCoinReward( result );
        ServiceLocator.Find<EventManager>().Propagate( new CardMatchScoreAppliedEvent( card, streakNumber, result ), this );
    }

    public void ResetStreakNumber()
    {
        streakNumber = 0;
        ServiceLocator.Find<SoundManager>().ResetStreak();
    }

    public void SetRewardModifier( float rewardModifier )
    {
        this.rewardModifier = rewardModifier;
    }

    public void CalculateRewardAmount( bool isWon, bool isLevelCleared, bool isChallengeCleared )
    {
        // Stored so CalculateLoseReward can read them.
        this.isLevelCleared = isLevelCleared;
        this.isChallengeCleared = isChallengeCleared;

        if ( isWon )
        {
            CalculateWinReward();
        }
        else
        {
            CalculateLoseReward();
        }
    }

    private void CalculateWinReward()
    {
        var chunkModifier = ServiceLocator.Find<ChunkManager>().CurrentChunk().config.chunkModifier;
        // A win also pays for the draw-pile cards still in the deck, which a loss does not.
        creditsCollected = DrawPileCredit() + statsController.TableauCredits();
        var challengeReward = entryValue * rewardModifier;

        // Share of draw-pile cards used; for example, 14 of 20 gives 0.7.
        var discardedCardRatio = statsController.NumberOfUsedDrawPileCards() / (float)statsController.totalDrawPileCards.Value();
        // Example: chunkModifier 1 gives 1 * ((1 - 0.6) / 2) * 10 = 2; at 0.6 the scale is 0.
        double starPointScale = chunkModifier * ((chunkModifier - 0.6) / 2) * 10;

        // The product is truncated by the int cast. Example: scale 1.35 with point value 3 gives
        // 4.05, added as 4.
        hudStarBar.AddPoint((int)(starPointScale * GetWinPoint(discardedCardRatio)));

        // EarnedStar is read after AddPoint, so it reflects this win's points.
        float coinModifier = CoinModifier( hudStarBar.EarnedStar );

        var winModifier = pyramidManager.CurrentPyramid().config.winModifier;
        var divisionModifier = pyramidManager.CurrentPyramid().config.divisionModifier;

        // Example: entryValue 125, coin modifier 0.9, winModifier 2 and divisionModifier 0.2 give
        // 125 * 0.9 * 2 * 0.8 = 180; a win keeps the 1 - divisionModifier share.
        levelClearanceReward = levelClearenceRewardWin = entryValue * coinModifier * winModifier * ( 1 - divisionModifier );
        challengeClearenceRewardWin = challengeReward * coinModifier * winModifier * ( 1 - divisionModifier );
        actualRewardAmount = creditsCollected + levelClearenceRewardWin + challengeClearenceRewardWin;
        winReward = actualRewardAmount;
    }

    private int GetWinPoint( float starEvalFactor )
    {
        int point;
        // A share of 0.7 or less earns 3 stars, 0.85 or more earns 1, and anything between earns
        // 2, so fewer used draw cards rate higher.
        if ( starEvalFactor <= 0.7f )
        {
            point = hudStarBar.RewardEarnedStar( 3 );
        }
        else if ( starEvalFactor >= 0.85f )
        {
            point = hudStarBar.RewardEarnedStar( 1 );
        }
        else
        {
            point = hudStarBar.RewardEarnedStar( 2 );
        }

        return point;
    }

    public float CoinModifier( int star )
    {
        float point = 0;
        if ( star == 1 )
        {
            point = 0.7f;
        }
        else if ( star == 2 )
        {
            point = 0.8f;
        }
        else if ( star == 3 )
        {
            point = 0.9f;
        }

        // Star counts other than 1, 2 or 3 give 0, which zeroes both clearance rewards.
        return point;
    }

    private void CalculateLoseReward()
    {
        var challengeReward = entryValue * rewardModifier;
        // A loss counts only tableau credits.
        creditsCollected = statsController.TableauCredits();

        float coinModifier = CoinModifier( hudStarBar.EarnedStar );

        var loseModifier = pyramidManager.CurrentPyramid().config.loseModifier;
        var divisionModifier = pyramidManager.CurrentPyramid().config.divisionModifier;

        // Each part is zeroed first and paid only when its level or challenge was cleared.
        levelClearenceRewardLose = 0;
        if ( isLevelCleared )
        {
            // Example: entryValue 125, coin modifier 0.8, loseModifier 1 and divisionModifier 0.2
            // give 125 * 0.8 * 1 * 0.2 = 20.
            levelClearanceReward = levelClearenceRewardLose = entryValue * coinModifier * loseModifier * divisionModifier;
        }

        challengeClearenceRewardLose = 0;
        if ( isChallengeCleared )
        {
            challengeClearenceRewardLose = challengeReward * coinModifier * loseModifier * divisionModifier;
        }

        actualRewardAmount = creditsCollected + levelClearenceRewardLose + challengeClearenceRewardLose;
        loseReward = actualRewardAmount;
    }

    public int DrawPileCredit()
    {
        int deckCardsCount = gameController.DeckCards().Count;

        var total = 0;
        int configRewardListLength = drawPileCreditSequence.Count;
        // Card i pays element i, or the last element once i runs past the end. Example: [5, 10]
        // with three deck cards gives 5 + 10 + 10 = 25, and an empty deck gives 0.
        for ( var i = 0; i < deckCardsCount; i++ )
        {
            total += i < configRewardListLength ? drawPileCreditSequence[i] : drawPileCreditSequence[configRewardListLength - 1];
        }

        return total;
    }

    public int GetDrawPileRewardForIndex( int index )
    {
        int maxValueOfIndex = drawPileCreditSequence.Count;
        // Same clamping as DrawPileCredit, applied to one index.
        return index >= maxValueOfIndex ? drawPileCreditSequence[maxValueOfIndex - 1] : drawPileCreditSequence[index];
    }

    public float ActualRewardAmount()
    {
        return actualRewardAmount;
    }

    public float CreditsCollected()
    {
        return creditsCollected;
    }

    public float LevelClearanceReward()
    {
        return levelClearanceReward;
    }

    public float WinReward()
    {
        return winReward;
    }

    public void SetActiveness( bool isActive )
    {
        // Shows or hides the star bar along with the flag.
        isDisabledExternally = !isActive;
        hudStarBar.gameObject.SetActive( isActive );
    }

    public HudStarBar HudStarBar()
    {
        return hudStarBar;
    }

    public float RewardModifier()
    {
        return rewardModifier;
    }
}
