/*
 * Tracks a ladder level made of stages, where each stage is cleared by discarding as many
 * LadderCards as its cardPriorities list has LadderCard entries, with the remaining count shown on
 * a label. Init reads the stages from the presenter's level config, which must be a
 * LevelConfigLadder, and Setup then prepares the current stage. Reaching zero moves to the next
 * stage and lets the presenter switch its cards.
 */
using System;
using RTLTMPro;
using UnityEngine;

public class LadderStageController : MonoBehaviour
{
    [SerializeField] private GameObject upLadder;
    [SerializeField] private RTLTextMeshPro requiredLadderLabel;
    [SerializeField] private GameObject flag;
    private GameController gameController;
    private GamePresenter gamePresenter;
    private LevelConfigLadder levelConfig;
    private int requiredLadders;
    private int totalStages;
    private int currentStage;

    public void Init(GameController gameController, GamePresenter gamePresenter)
    {
        this.gameController = gameController;
        this.gamePresenter = gamePresenter;
        levelConfig = gamePresenter.levelConfig as LevelConfigLadder;
        totalStages = levelConfig.stages.Count;
        currentStage = 0;
    }

    public void Setup()
    {
        var stage = levelConfig.stages[currentStage];
        requiredLadders = stage.cardPriorities.FindAll(x => x.GetCardType() == typeof(LadderCard)).Count;
        requiredLadderLabel.text = requiredLadders.ToString();
        SetLadderAndFlagImages();
    }

    private void SetLadderAndFlagImages()
    {
        if (IsLastStage())
        {
            upLadder.SetActive(false);
            flag.SetActive(true);
        }
        else
        {
            upLadder.SetActive(true);
            flag.SetActive(false);
        }
    }

    public void DiscardLadderCard(LadderCard card, Action onComplete)
    {
        // Once the stage's count is zero, further ladder cards just complete.
        if (requiredLadders == 0)
        {
            onComplete();
            return;
        }

        requiredLadders--;
        requiredLadderLabel.text = requiredLadders.ToString();
        if (requiredLadders == 0)
        {
            currentStage++;
            Setup();
            // onComplete is passed to the presenter, so the caller continues only after the stage
            // change finishes.
            gamePresenter.ChangeStageTo(levelConfig.stages[currentStage].cardPriorities, currentStage, onComplete);
        }
        else
        {
            onComplete();
        }
    }

    public void UndoDiscardLadderCard(LadderCard card, Action onComplete)
    {
        // Only restores the count; the current stage is not moved back.
        requiredLadders++;
        requiredLadderLabel.text = requiredLadders.ToString();
        onComplete();
    }

    public bool IsLastStage()
    {
        return currentStage == totalStages - 1;
    }
}
