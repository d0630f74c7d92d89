/*
 * Builds the five-row challenge pyramid view for one pyramid and reacts to outcomes that a
 * finished match left on the blackboard. Setup fills the character heads, rebuilds the rows and
 * switches to the golden head when the pyramid is finished. Highlight then reads the blackboard to
 * show row or pyramid rewards, or to reopen the level start popup for a retry or the next level.
 * Starting a level records it, prices the entry from the row modifier, propagates analytics and
 * loads the game scene, with pageNumber telling the load event which path led there.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.PersistentData;
using Presenter;
using RTLTMPro;
using SeganX;
using Solitaire.Utiltiy.Base;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using MathF = UnityEngine.Mathf;

public class PyramidPresenter : MonoBehaviour
{
    /// <summary>
    /// Star count and unlock flag that RowPresenter passes to each level icon.
    /// </summary>
    public struct State
    {
        public int star;
        public bool isUnlocked;
    }

    public RowPresenter rowPrefab;
    public RectTransform content;
    public RectTransform rowRewardMessage;
    public GameObject chestContainer;
    public GameObject goldenHeadContainer;
    public Image chestHead;

    [FormerlySerializedAs("bigHead")] public Image goldenHead;
    public GameObject arrowObject;
    public GameObject pyramidOneArrowObject;

    private Action callback;
    private PyramidManager.PyramidData pyramidData;
    private LevelManager levelManager;
    private List<LevelManager.LevelData> pyramidLevels;
    /// <summary>
    /// Sent as the page in LoadMatchEvent: 2 by default, 0 after a retry, 1 after a next-level
    /// prompt.
    /// </summary>
    private int pageNumber = 2;

    public PyramidPresenter Setup(PyramidManager.PyramidData pyramidData, Action callback)
    {
        this.callback = callback;
        this.pyramidData = pyramidData;
        levelManager = ServiceLocator.Find<LevelManager>();
        var correspondChunk = ServiceLocator.Find<PyramidManager>().CorrespondingChunkOfPyramid(pyramidData.id);
        chestHead.sprite = correspondChunk.config.characterChallengeHead;
        goldenHead.sprite = correspondChunk.config.characterChallengeHead;
        SetupRows();
        if (pyramidData.isFinished)
        {
            arrowObject.SetActive(false);
            pyramidOneArrowObject.SetActive(false);
            chestContainer.gameObject.SetActive(false);
            goldenHeadContainer.gameObject.SetActive(true);
        }

        return this;
    }

    private void SetupRows()
    {
        pyramidLevels = levelManager.GetPyramidLevels(pyramidData.id);
        // Removes every row but keeps the reward banner, so a rebuild after a row animation starts
        // from an empty list plus the banner.
        content.RemoveChildrenBut(rowRewardMessage.GetSiblingIndex());

        // Rows are added top first, from row data index 4 (row 5) down to index 0 (row 1).
        for (var rowIndex = 4; rowIndex >= 0; rowIndex--)
        {
            var rowPresenter = Instantiate(rowPrefab, content, false)
                .Setup(pyramidData.rowData[rowIndex], pyramidData, OnStartLevel);

            if (!pyramidData.rowData[rowIndex].isUnlocked)
            {
                // Each locked row moves the banner to 5 - rowIndex, just after that row, and the
                // lowest locked row is met last and wins. With rows 1 and 2 unlocked, the order
                // ends as row 5, row 4, row 3, banner, row 2, row 1.
                rowRewardMessage.SetSiblingIndex(5 - (rowIndex + 1) + 1);
            }

            // Row data index i holds the levels of row i + 1. A row with no levels stays as a
            // hidden child, so child positions do not shift.
            if (ServiceLocator.Find<LevelManager>().GetRowLevelsOfPyramid(pyramidLevels, rowIndex + 1).Count == 0)
            {
                rowPresenter.gameObject.SetActive(false);
            }
        }

        // The banner shows only while row 1 is unlocked and row 5 is not finished.
        if (pyramidData.rowData[0].isUnlocked && !pyramidData.rowData[4].isFinished)
        {
            rowRewardMessage.gameObject.SetActive(true);
        }

        // For the pyramid with Index 1, the banner and normal arrow are hidden, and the icon under
        // the child that GetActiveChild picks is given level index 1.
        if (pyramidData.Index == 1)
        {
            rowRewardMessage.gameObject.SetActive(false);
            arrowObject.SetActive(false);
            pyramidOneArrowObject.SetActive(true);
            content.GetChild(content.GetActiveChild())
                .GetComponentInChildren<ChallengeLevelNodeIcon>()
                .SetLevelIndex(1);
        }
    }

    public void Highlight()
    {
        CheckBlackboard();
    }

    private void CheckBlackboard()
    {
        var blackboardManager = ServiceLocator.Find<BlackboardManager>();
        var pyramidManger = ServiceLocator.Find<PyramidManager>();

        // Also consuming the lower-priority entries stops a pyramid pass from showing a row pass
        // or opening a level start popup on the same visit.
        if (blackboardManager.Has(new PyramidPassed()))
        {
            var item = blackboardManager.GetItem(new PyramidPassed());
            ShowPyramidPassed(item as PyramidPassed);
            blackboardManager.Consume(new PyramidPassed());
            blackboardManager.Consume(new RowPassed());
            blackboardManager.Consume(new NextLevel());
            blackboardManager.Consume(new RetryLevel());
        }

        if (blackboardManager.Has(new RowPassed()))
        {
            var item = blackboardManager.GetItem(new RowPassed());
            ShowRowPassed(item as RowPassed);
            blackboardManager.Consume(new RowPassed());
            blackboardManager.Consume(new NextLevel());
            blackboardManager.Consume(new RetryLevel());
        }

        // A retry returns from this branch, so any next-level entry is left on the blackboard.
        if (blackboardManager.Has(new RetryLevel())) // replay
        {
            blackboardManager.Consume(new RetryLevel());
            pageNumber = 0;
            var retryLevel =
                ServiceLocator.Find<LevelManager>().CurrentLevel();
            // When there is no current level, no popup opens, but the retry entry has already been
            // consumed.
            if (retryLevel == null) return;
            // difficultyPresenter is clamped to 1..3 and passed as 0..2; a value of 5 becomes
            // index 2.
            var difficultyIndex = MathF.Clamp(retryLevel.config.difficultyPresenter, 1, 3);

            // In the pyramid with Index 1, the popup shows level index 1 instead of the level's
            // own Index.
            if (pyramidData.Index == 1)
                ServiceLocator.Find<UIManager>().OpenPopup<Popup_ChallengeLevelStart>()
                    .Setup(retryLevel, difficultyIndex - 1, retryLevel.id, 1, retryLevel.maxStar, OnStartLevel);
            else
            {
                ServiceLocator.Find<UIManager>().OpenPopup<Popup_ChallengeLevelStart>()
                    .Setup(retryLevel, difficultyIndex - 1, retryLevel.id, retryLevel.Index, retryLevel.maxStar,
                        OnStartLevel);
            }

            ServiceLocator.Find<EventManager>().Propagate(
                new MatchInfoOpenEvent(retryLevel.config.id, "ondemand", "core_challenge"), this);
            ServiceLocator.Find<SoundManager>().PlayGeneralClick();
            return;
        }

        if (blackboardManager.Has(new NextLevel())) // next level
        {
            blackboardManager.Consume(new NextLevel());
            pageNumber = 1;
            var unfinishedLevel = ServiceLocator.Find<LevelManager>().FirstUnfinishedLevelInPyramid(pyramidData.id);
            // Likewise, no popup opens when the pyramid has no unfinished level, and the entry is
            // already consumed.
            if (unfinishedLevel == null) return;

            var difficultyIndex = MathF.Clamp(unfinishedLevel.config.difficultyPresenter, 1, 3);

            ServiceLocator.Find<UIManager>().OpenPopup<Popup_ChallengeLevelStart>()
                .Setup(unfinishedLevel, difficultyIndex - 1, unfinishedLevel.id, unfinishedLevel.Index,
                    unfinishedLevel.maxStar,
                    OnStartLevel);
            ServiceLocator.Find<EventManager>().Propagate(
                new MatchInfoOpenEvent(unfinishedLevel.config.id, "ondemand", "core_challenge"),
                this);
            ServiceLocator.Find<SoundManager>().PlayGeneralClick();
        }
    }


    private void ShowPyramidPassed(PyramidPassed item)
    {
        // Entries for another pyramid are ignored.
        if (item.pyramidId != pyramidData.id) return;
        rowRewardMessage.gameObject.SetActive(false);
        var chunk = ServiceLocator.Find<ChunkManager>().GetChunkDataById(pyramidData.ChunkId);
        // The reward is the chunk's harvest coin times the pyramid's completion modifier, e.g. 100
        // × 1.5 = 150; the coin grant rounds up.
        float pyramidPassReward = chunk.config.harvestCoin * pyramidData.config.completionPyramidModifier;
        var message =
            $"{pyramidPassReward} سکه واریز شد و مقدار مواجب شما افزایش یافت.";
        // The coins, the golden head, the finished mark and the save all happen in the popup's
        // callback, not when the message opens.
        ServiceLocator.Find<UIManager>().OpenPopup<Popup_Message>().Setup(message, () =>
        {
            goldenHeadContainer.SetActive(true);
            chestContainer.SetActive(false);
            ServiceLocator.Find<ConsumableInventory>()
                .Add(new ConsumableCoin(), MathF.CeilToInt(pyramidPassReward));
            ServiceLocator.Find<PyramidManager>().PyramidFinished();
            ServiceLocator.Find<PersistentDataManager>().Save();
        });
    }

    /// <summary>
    /// Row r maps to child 5 - r, so with the banner at index 0 row 1 is child 4. The rows below
    /// row 5 also read their upper row, child 5 - (row + 1); row 5 has none.
    /// </summary>
    private void ShowRowPassed(RowPassed item)
    {
        // Row 5, the top row, has no upper row, so upperRow stays null and is used only in the
        // else branch below.
        var row = item.currentRow;
        var currentRow = content.GetChild(5 - row).AsRectTransform();
        var upperRow = row == 5 ? null : content.GetChild(5 - (row + 1)).AsRectTransform();
        var rowModifier = ServiceLocator.Find<PyramidManager>().GetRowModifierOfPyramid(pyramidData.id, row);
        // For example, a base reward of 40 with a modifier of 1.5 gives 60; a fractional product
        // is rounded up when granted.
        var rowReward = pyramidData.config.baseRowReward * rowModifier;

        var message = $"بابت تموم کردن این سطر \n  مقدار {rowReward} سکه دریافت کردی! ";
        ServiceLocator.Find<UIManager>().OpenPopup<Popup_Message>().Setup(message,
            () =>
            {
                ServiceLocator.Find<ConsumableInventory>()
                    .Add(new ConsumableCoin(), MathF.CeilToInt(rowReward));
                if (row == 5)
                {
                    rowRewardMessage.gameObject.SetActive(false);
                }
                else
                {
                    // Both tweens run for 1 second. upperRow's y is read when the second tween is
                    // created, before the first tween moves it, so the banner slides to the upper
                    // row's old place; SetupRows then rebuilds the list.
                    upperRow.DOAnchorPosY(currentRow.anchoredPosition.y, 1f);
                    rowRewardMessage.DOAnchorPosY(upperRow.anchoredPosition.y, 1f).OnComplete(SetupRows);
                }

                // The row is marked finished and saved in the same callback, before the SetupRows
                // that the 1 second tween triggers.
                ServiceLocator.Find<PyramidManager>().CurrentPyramidRowFinished(row);
                ServiceLocator.Find<PersistentDataManager>().Save();
            });
    }

    private void OnStartLevel(int levelId, bool isFreeEntry)
    {
        ServiceLocator.Find<LevelManager>().SetCurrentLevel(levelId);
        ServiceLocator.Find<EventManager>().Propagate(new LevelPlayButtonPressedGameEvent(), this);
        ServiceLocator.Find<PyramidManager>().CurrentLevelsRowOpened();
        // The entry price is the base price times the level's row modifier, rounded down: 50 × 1.5
        // = 75. A free entry reports 0 instead.
        var levelEntryPrice = MathF.FloorToInt(pyramidData.config.entryBasePrice *
                                               ServiceLocator.Find<PyramidManager>()
                                                   .GetRowModifierOfLevel(levelId));
        // A fresh match id is set before LoadMatchEvent is propagated.
        ServiceLocator.Find<AdjustAnalyticsManager>().SetMatchId(MathExtra.UniqueNumber());
        ServiceLocator.Find<EventManager>().Propagate(
            new LoadMatchEvent(pageNumber, levelId, Analytics.Activity.Source.CoreChallenge.Value.ToString(),
                isFreeEntry ? 0 : levelEntryPrice),
            this);
        // Leaves the hub scene for the game scene after all the bookkeeping above.
        GoToGame();
    }

    private void GoToGame() =>
        ServiceLocator.Find<SceneLoadingManager>().GoToScene(SceneName.Hub, SceneName.Game);
}
