/*
 * Shows the challenge win result. Init stores the game presenter and reward controller. Setup then
 * starts the switch from the first stage to the reward stage, computes the reward, records the
 * earned stars and the win for the current level, saves, reveals the stars and grants the coins.
 * The reward counters start only when the switch animation completes. Next level and retry
 * continue play from the popup, while closing returns to the map.
 */
using DG.Tweening;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.PersistentData;
using RTLTMPro;
using Solitaire.Utiltiy.Base;
using SeganX;
using UnityEngine;
using UnityEngine.UI;

public class Popup_ChallengeWin : UIState
{
    public GameObject startContent;

    public GameObject winContent;

    public RectTransform[] starObjects;

    public RTLTextMeshPro creditCollected;

    public RTLTextMeshPro levelClearanceReward;

    public RTLTextMeshPro endChallengeReward;

    public RTLTextMeshPro totalReward;

    GamePresenter gamePresenter;

    RewardController rewardController;

    StatsController statsController;

    LevelManager.LevelData levelData;

    public Popup_ChallengeWin Init(GamePresenter gamePresenter, RewardController rewardController)
    {
        this.gamePresenter = gamePresenter;
        this.rewardController = rewardController;
        return this;
    }

    public void Setup(StatsController statsController)
    {
        PlaySwitchAnimation();
        this.statsController = statsController;
        levelData = ServiceLocator.Find<LevelManager>().CurrentLevel();

        // Computed before the star count, the saved stars and the later counters read the
        // controller.
        rewardController.CalculateRewardAmount(true, true, true);

        ServiceLocator.Find<LevelManager>()
            .SetLevelStar(levelData.config.id, rewardController.HudStarBar().EarnedStar);
        ServiceLocator.Find<LevelManager>().CurrentLevelWon();
        ServiceLocator.Find<PersistentDataManager>().Save();

        // EarnedStar must not exceed the length of starObjects.
        for (int i = 0; i < rewardController.HudStarBar().EarnedStar; i++)
        {
            starObjects[i].gameObject.SetActive(true);
        }

        DoTheEventThings();
    }

    private void PlaySwitchAnimation()
    {
        winContent.transform.Scale(Vector3.zero);
        winContent.SetActive(true);
        var sequence = DOTween.Sequence();
        sequence.Append(startContent.transform.DOScale(0f, 0.4f)).SetDelay(1.5f);
        sequence.Append(winContent.transform.DOScale(1.1f, 0.5f)).SetDelay(-0.1f);
        sequence.Append(winContent.transform.DOScale(1f, 0.25f));
        // Counters start only after the whole switch sequence completes.
        sequence.OnComplete(SetupWinLabels);
    }

    private void SetupWinLabels()
    {
        creditCollected.gameObject.AddComponent<IntCounter>()
            .StartCounter(Mathf.CeilToInt(rewardController.CreditsCollected()), creditCollected);
        // Requires a ChallengeLevelRewardController; its win-side fields are rounded up for
        // display.
        levelClearanceReward.gameObject.AddComponent<IntCounter>().StartCounter(
            Mathf.CeilToInt((rewardController as ChallengeLevelRewardController).levelClearenceRewardWin),
            levelClearanceReward);
        endChallengeReward.gameObject.AddComponent<IntCounter>().StartCounter(
            Mathf.CeilToInt((rewardController as ChallengeLevelRewardController).challengeClearenceRewardWin),
            endChallengeReward);
        totalReward.gameObject.AddComponent<IntCounter>()
            .StartCounter(Mathf.CeilToInt(rewardController.ActualRewardAmount()), totalReward);
    }

    private void DoTheEventThings()
    {
        // Granted coins are the win reward rounded up, then doubled when a double-credit item is
        // held, which consumes one item. For example, 37.2 becomes 38, then 76.
        var totalWonCoins = Mathf.CeilToInt(rewardController.WinReward());

        if (ServiceLocator.Find<ConsumableInventory>().Has(new ConsumableDoubleCredit(), 1))
        {
            totalWonCoins *= 2;
            ServiceLocator.Find<ConsumableInventory>().Consume(new ConsumableDoubleCredit(), 1);
        }

        ServiceLocator.Find<ConsumableInventory>().Add(new ConsumableCoin(), totalWonCoins);
        // Writes the inventory and PlayerPrefs immediately rather than waiting for a later full
        // save.
        ServiceLocator.Find<PersistentDataManager>().Find<ConsumableInventoryPersistentLoader>().Save();
        PlayerPrefs.Save();
        ServiceLocator.Find<EventManager>().Propagate(new LevelFinishGameEvent(true), this);
        // A fresh id ties this result event to a single match.
        string matchId = MathExtra.UniqueNumberString();

        ServiceLocator.Find<EventManager>().Propagate(new ResultWinEvent(matchId, totalWonCoins), this);
        ServiceLocator.Find<EventManager>()
            .Propagate(new MatchDifficultyConfigEvent("result", gamePresenter.tableauController.TableauCardCount()), this);
    }

    public void NextLevel()
    {
        // base.Back skips the override's BackToMap call, so only the next level is loaded.
        base.Back();
        gamePresenter.NextLevel(true);
        ServiceLocator.Find<SoundManager>().PlayGeneralClick();
    }

    public void RetryGame()
    {
        base.Back();
        gamePresenter.Retry(true);
        ServiceLocator.Find<SoundManager>().PlayGeneralClick();
    }

    public override void Back()
    {
        base.Back();
        gamePresenter.BackToMap(true, true);
    }
}
