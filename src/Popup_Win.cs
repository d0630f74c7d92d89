using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.PersistentData;
using RTLTMPro;
using SeganX;
using Solitaire.Utiltiy.Base;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Win result of a normal level: saves the stars and the win, pays the coins and shows both. When
/// the next level is an unused lucky wheel, the wheel takes the place of the next level, closing
/// included, as the map offers an unused wheel nowhere else.
/// </summary>
public class Popup_Win : UIState
{
    public GameObject[] starObjects;

    public RTLTextMeshPro coinsWon;

    public GameObject nextLevelButton;

    public GameObject luckyWheelButton;

    public Button retryButton;

    GamePresenter gamePresenter;

    RewardController rewardController;

    bool isLuckyWheelNext;

    public Popup_Win Init(GamePresenter gamePresenter, RewardController rewardController)
    {
        this.gamePresenter = gamePresenter;
        this.rewardController = rewardController;
        return this;
    }

    /// <summary>
    /// As in Popup_ChallengeWin, the rewards are worked out before the stars are read from the HUD
    /// bar and before the coins are paid. The events come last, so a tutorial they start finds the
    /// popup set up.
    /// </summary>
    public void Setup(StatsController statsController)
    {
        var levelManager = ServiceLocator.Find<LevelManager>();
        rewardController.CalculateRewardAmount(true, true, true);
        int earnedStar = rewardController.HudStarBar().EarnedStar;
        levelManager.SetLevelStar(levelManager.CurrentLevel().config.id, earnedStar);
        levelManager.CurrentLevelWon();

        // EarnedStar must not be more than the number of starObjects.
        for (int i = 0; i < earnedStar; i++)
        {
            starObjects[i].SetActive(true);
        }

        isLuckyWheelNext = levelManager.IsNextLevelAvailableLuckyWheel();
        nextLevelButton.SetActive(!isLuckyWheelNext);
        luckyWheelButton.SetActive(isLuckyWheelNext);

        var totalWonCoins = Mathf.CeilToInt(rewardController.WinReward());
        var inventory = ServiceLocator.Find<ConsumableInventory>();
        if (inventory.Has(new ConsumableDoubleCredit(), 1))
        {
            totalWonCoins *= 2;
            inventory.Consume(new ConsumableDoubleCredit(), 1);
        }

        inventory.Add(new ConsumableCoin(), totalWonCoins);
        coinsWon.text = totalWonCoins.ToString();
        ServiceLocator.Find<PersistentDataManager>().Save();

        var eventManager = ServiceLocator.Find<EventManager>();
        eventManager.Propagate(new LevelFinishGameEvent(true), this);
        eventManager.Propagate(new ResultWinEvent(MathExtra.UniqueNumberString(), totalWonCoins), this);
        eventManager.Propagate(new MatchDifficultyConfigEvent("result", gamePresenter.tableauController.TableauCardCount()), this);
    }

    public void DisableRetryButton()
    {
        retryButton.interactable = false;
    }

    public void NextLevel()
    {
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

    public void LuckyWheel()
    {
        base.Back();
        gamePresenter.LuckyWheel(false, true);
        ServiceLocator.Find<SoundManager>().PlayGeneralClick();
    }

    public override void Back()
    {
        base.Back();
        if (isLuckyWheelNext)
        {
            gamePresenter.LuckyWheel(true, true);
        }
        else
        {
            gamePresenter.BackToMap(true, true);
        }
    }
}
