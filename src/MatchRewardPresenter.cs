/*
 * Shows floating reward numbers over cards by listening to game events. A score event replaces the
 * one tracked icon with a new one on the scored card. A deck-reward event adds an untracked icon
 * slightly above its card, showing the draw-pile reward for that streak number.
 */
using Norbevex.Foundation.Base;
using UnityEngine;

public class MatchRewardPresenter : MonoBehaviour , EventListener
{
  public RewardIcon rewardPrefab;
  
  private GamePresenter gamePresenter;
  private RewardIcon currentReward;

  private void OnDestroy()
  {
    ServiceLocator.Find<EventManager>().UnRegister(this);
  }

  /// <summary>
  /// Registration happens here rather than on enable, so no events arrive before Setup supplies the
  /// GamePresenter.
  /// </summary>
  public void Setup(GamePresenter gamePresenter)
  {
    this.gamePresenter = gamePresenter;
    
    ServiceLocator.Find<EventManager>().Register(this);
  }

  public void OnEvent(GameEvent evt, object sender)
  {
    if (evt is CardMatchScoreAppliedEvent appliedEvent)
    {
      // Only one score icon is kept at a time: the previous one is destroyed before a new one is
      // placed.
      if (currentReward != null)
      {
        currentReward.Destroy();
      }

      CardPresenter targetPresenter = gamePresenter.GetCardPresenterOf(appliedEvent.card);
      currentReward = Instantiate(rewardPrefab, targetPresenter.transform.position, default(Quaternion), transform);
      currentReward.Setup(appliedEvent.tableauCredit);
      return;
    }

    if (evt is DeckCardRewardEvent rewardEvent)
    {
      CardPresenter targetPresenter = gamePresenter.GetCardPresenterOf(rewardEvent.card);

      // These icons are not stored in currentReward, so later score events do not remove them.
      RewardIcon reward = Instantiate(rewardPrefab, targetPresenter.transform.position + Vector3.up * 0.7f, default(Quaternion), transform);

      var drawPileReward = gamePresenter.rewardController.GetDrawPileRewardForIndex(rewardEvent.streakNumber);
      reward.Setup(drawPileReward);
    }
  }
}
