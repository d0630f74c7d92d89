using Norbevex.Foundation.Base;
using RTLTMPro;
using SeganX;
using UnityEngine;

/// <summary>
/// Lose result of a normal level: shows the coins that GamePresenter.EndGame paid and offers a
/// retry, the map, or the next level when that one is already open.
/// </summary>
public class Popup_Lose : UIState
{
    public RTLTextMeshPro coinsWon;
    public GameObject nextLevelButton;

    GamePresenter gamePresenter;

    RewardController rewardController;

    public Popup_Lose Init(GamePresenter gamePresenter, RewardController rewardController)
    {
        this.gamePresenter = gamePresenter;
        this.rewardController = rewardController;
        return this;
    }

    public void Setup()
    {
        coinsWon.text = Mathf.CeilToInt(rewardController.ActualRewardAmount()).ToString();
        var nextLevel = ServiceLocator.Find<LevelManager>().TryGetNextNormalLevel();
        nextLevelButton.SetActive(nextLevel != null && nextLevel.isUnlocked);
    }

    public void NextLevel()
    {
        base.Back();
        gamePresenter.NextLevel(false);
        ServiceLocator.Find<SoundManager>().PlayGeneralClick();
    }

    public void RetryGame()
    {
        base.Back();
        gamePresenter.Retry(false);
        ServiceLocator.Find<SoundManager>().PlayGeneralClick();
    }

    public override void Back()
    {
        base.Back();
        gamePresenter.BackToMap(true, false);
    }
}
