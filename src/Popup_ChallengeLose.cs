/*
 * Shows the challenge lose result in two stages. Init stores the game presenter and reward
 * controller and builds the mission streak; it must precede Setup, which reads the level index.
 * One second later, Setup animates a check or a struck-out mark for each of two conditions: all
 * cards removed and mission done. OnClickOk swaps the first stage for the reward stage and then
 * starts counters for the reward amounts. Closing returns to the map, while RetryGame restarts the
 * level.
 */
using DG.Tweening;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.PersistentData;
using RTLTMPro;
using Solitaire.Utiltiy.Base;
using SeganX;
using UnityEngine;

public class Popup_ChallengeLose : UIState
{
    public GameObject startContent;

    public GameObject loseContent;

    public MissionStreakBar missionStreakBar;

    public GameObject check1;

    public GameObject unCheck1;

    public GameObject redLine1;

    public GameObject check2;

    public GameObject unCheck2;

    public GameObject redLine2;

    public RTLTextMeshPro levelName;

    public RTLTextMeshPro creditConllected;

    public RTLTextMeshPro levelClearaneReward;

    public RTLTextMeshPro endChallengeReward;

    public RTLTextMeshPro totlaReward;

    GamePresenter gamePresenter;

    RewardController rewardController;

    public Popup_ChallengeLose Init(GamePresenter gamePresenter, RewardController rewardController, Mission mission)
    {
        this.gamePresenter = gamePresenter;
        this.rewardController = rewardController;
        missionStreakBar.Setup(mission, gamePresenter.cardConfigController).BuildStreak();
        return this;
    }

    public void Setup(bool allCardsRemoved, bool missionDone)
    {
        DelayCall(1f, () => { MarkConditions(allCardsRemoved, missionDone); });

        levelName.text = gamePresenter.levelConfig.levelIndex.ToString();
    }

    private void SetupLoseLabels()
    {
        creditConllected.gameObject.AddComponent<IntCounter>()
            .StartCounter(Mathf.CeilToInt(rewardController.CreditsCollected()), creditConllected);
        // The cast requires a ChallengeLevelRewardController, whose lose-side fields are shown
        // here. Each value is rounded up for display, so 12.1 shows as 13.
        levelClearaneReward.gameObject.AddComponent<IntCounter>().StartCounter(
            Mathf.CeilToInt((rewardController as ChallengeLevelRewardController).levelClearenceRewardLose),
            levelClearaneReward);
        endChallengeReward.gameObject.AddComponent<IntCounter>().StartCounter(
            Mathf.CeilToInt((rewardController as ChallengeLevelRewardController).challengeClearenceRewardLose),
            endChallengeReward);
        totlaReward.gameObject.AddComponent<IntCounter>()
            .StartCounter(Mathf.CeilToInt(rewardController.ActualRewardAmount()), totlaReward);
    }

    private void MarkConditions(bool allCardsRemoved, bool missionDone)
    {
        // A passed condition's check shrinks from three times its size to normal over one second.
        if (allCardsRemoved)
        {
            check1.SetActive(true);
            check1.transform.Scale(new Vector3(3f, 3f, 1f));
            check1.transform.DOScale(1f, 1);
        }
        else
        {
            unCheck1.SetActive(true);
            redLine1.SetActive(true);

            unCheck1.transform.Scale(new Vector3(3f, 3f, 1f));
            redLine1.transform.Scale(new Vector3(0f, 1f, 1f));

            // A failed condition's cross pops in over the first second; its red line then grows
            // from zero width over 0.6 seconds, starting at one second.
            var sequence = DOTween.Sequence();
            sequence.Insert(0, unCheck1.transform.DOScale(1f, 1f));
            sequence.Insert(1, redLine1.transform.DOScaleX(1f, 0.6f));
        }

        if (missionDone)
        {
            check2.SetActive(true);
            check2.transform.Scale(new Vector3(3f, 3f, 1f));
            check2.transform.DOScale(1f, 1);
        }
        else
        {
            unCheck2.SetActive(true);
            redLine2.SetActive(true);

            unCheck2.transform.Scale(new Vector3(3f, 3f, 1f));
            redLine2.transform.Scale(new Vector3(0f, 1f, 1f));

            var sequence = DOTween.Sequence();
            sequence.Insert(0, unCheck2.transform.DOScale(1f, 1f));
            sequence.Insert(1, redLine2.transform.DOScale(1f, 0.6f));
        }
    }

    public void OnClickOk()
    {
        loseContent.SetActive(true);
        // Starts at zero scale so it can grow in, overlapping the shrinking first stage from 0.3
        // seconds.
        loseContent.transform.Scale(Vector3.zero);
        var sequence = DOTween.Sequence();
        sequence.Insert(0, startContent.transform.DOScale(0f, 0.4f));
        sequence.Insert(0.3f, loseContent.transform.DOScale(1f, 0.9f));
        // Runs after both tweens end, so the counters start only once the reward stage is fully
        // shown.
        sequence.AppendCallback(delegate
        {
            startContent.SetActive(false);
            SetupLoseLabels();
        });
    }

    public void RetryGame()
    {
        // base.Back is used so that the override below does not also send the player to the map.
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
