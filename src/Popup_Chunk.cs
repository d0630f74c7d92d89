/*
 * Shows one chunk's popup: its character name and animation, the level list scrolled toward the
 * last played level, and the route into a level. Setup stores the chunk and a close callback, then
 * checks the blackboard flags left by a finished level, opening the next or retried level's start
 * popup or the lucky wheel; without a flag it sends a ChunkOpenEvent. Starting a level makes it
 * current, sends analytics with pageNumber, loads the Game scene and closes this popup once that
 * scene loads. The callback runs when the popup is backed out of or when the chunk's epilogue
 * finishes.
 */
using System;
using Analytics;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.DesignPattern.Selections;
using Norbevex.Foundation.Unity;
using Norbevex.Foundation.Unity.Broadcasters;
using SeganX;
using Solitaire.Utiltiy.Base;
using Spine;
using Spine.Unity;
using DG.Tweening;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Popup_Chunk : UIState
{
    public RTLTextMeshPro chunkLabel;
    public ScrollRect scrollRect;
    public RectTransform levelContent;
    public LevelNodeIcon levelNodePrefab;
    public SkeletonGraphic characterSpine;
    public Image characterImage;

    [SerializeField] private DialoguePresenter dialoguePresenter;

    private Action callback;

    private ChunkManager.ChunkData chunkData;

    /// <summary>
    /// Page value sent with LoadMatchEvent; it stays 2 until ShowNextLevel or ShowRetryLevel
    /// changes it.
    /// </summary>
    int pageNumber = 2;

    public Popup_Chunk Setup(ChunkManager.ChunkData chunkData, Action callback)
    {
        this.chunkData = chunkData;
        this.callback = callback;

        // Only the end of the epilogue is handled; the first callback does nothing.
        dialoguePresenter.Setup(() => { }, OnEpilogueDialogueFinished);

        chunkLabel.text = chunkData.config.characterName;

        SetupCharacterAnimation(chunkData.config);
        SetupLevelNodeIcons();

        if (CheckBlackboard()) return this;
        ServiceLocator.Find<EventManager>().Propagate(new ChunkOpenEvent("campaign", chunkData.id, 
            ServiceLocator.Find<ChunkManager>().EarnedStarsOfChunk(chunkData.id)), this);

        return this;
    }

    private void OnEpilogueDialogueFinished()
    {
        ServiceLocator.Find<UIManager>().OpenPopup<Popup_ChunkFinish>().Setup(chunkData, () =>
        {
            // The chunk marked finished is ChunkManager's current chunk, read when the finish
            // popup completes, not the stored chunkData.
            ServiceLocator.Find<ChunkManager>().ChunkFinished(ServiceLocator.Find<ChunkManager>().CurrentChunk().id);
            Close();
            // callback runs after Close; MapPresenter passes its Start here, which rebuilds the
            // map.
            callback();
        });
    }

    void SetupLevelNodeIcons()
    {
        // Clears the previous nodes; this method also runs again after the lucky wheel finishes.
        levelContent.RemoveChildren();
        var chunkManager = ServiceLocator.Find<ChunkManager>();
        var levelManager = ServiceLocator.Find<LevelManager>();
        var chunkLevels = levelManager.GetChunkLevelsSortedByIndex(chunkData.id);

        ScrollToLastPlayedLevel(levelManager, chunkData.config);
    }

    void ScrollToLastPlayedLevel(LevelManager levelManager, ChunkConfig chunkConfig)
    {
        var id = levelManager.LastPlayedLevel();
        // 0 means no level has been played, and the scroll position is left unchanged.
        if (id == 0) 
            return;

        var level = levelManager.GetLevelDataById(id);

        float normal;
        if (level.ChunkId == chunkConfig.id)
        {
            // Levels are grouped three to a row. E.g. index 7 is row 2; with 12 children there are
            // 4 rows, so the target is 1 - 2/4 = 0.5. Fewer than 3 children make no full row, and
            // the list stays at the top.
            var row = (level.Index - 1) / 3;
            var totalRows = levelContent.childCount / 3;
            normal = totalRows == 0 ? 1 : 1 - (float)row / totalRows;
        }
        else 
        {
            // A last played level from another chunk scrolls to the top, since 1 is the top of a
            // vertical ScrollRect.
            normal = 1;
        }

        // DOTween animates the position over half a second.
        scrollRect.DOVerticalNormalizedPos(normal, 0.5f);
    }

    private void SetupCharacterAnimation(ChunkConfig config)
    {
        characterSpine.gameObject.SetActive(true);
    }

    private bool CheckBlackboard()
    {
        var blackboard = ServiceLocator.Find<BlackboardManager>();

        // The flags are checked in this order, and only the first match acts; NextLevel,
        // RetryLevel and BackToMap are consumed at once, while LuckyWheel stays until the wheel
        // reports success.
        if (blackboard.Has(new NextLevel()))
        {
            ShowNextLevel();
            blackboard.Consume(new NextLevel());
            return true;
        }

        if (blackboard.Has(new RetryLevel()))
        {
            ShowRetryLevel();
            blackboard.Consume(new RetryLevel());
            return true;
        }

        if (blackboard.Has(new BackToMap()))
        {
            blackboard.Consume(new BackToMap());
            return true;
        }

        if (blackboard.Has(new LuckyWheel()))
        {
            ShowLuckyWheel();
            return true;
        }

        return false;
    }

    private void ShowNextLevel()
    {
        var levelData = ServiceLocator.Find<LevelManager>().TryGetNextNormalLevel();  
        // With no next normal level, no popup opens, yet the NextLevel flag is still consumed and
        // Setup skips its ChunkOpenEvent.
        if (levelData == null)
            return;


        ServiceLocator.Find<UIManager>().OpenPopup<Popup_LevelStart>().Setup(
            levelData, levelData.id, levelData.Index, levelData.maxStar, OnStartLevel);

        ServiceLocator.Find<EventManager>().Propagate(new MatchInfoOpenEvent(levelData.config.id,
            "ondemand",
            "core_campaign"), this);

        pageNumber = 1; //next level should be 1
    }

    private void ShowRetryLevel()
    {
        var levelManager = ServiceLocator.Find<LevelManager>();
        var currentLevel = levelManager.CurrentLevel();
        ServiceLocator.Find<UIManager>().OpenPopup<Popup_LevelStart>().Setup(
            currentLevel, currentLevel.id, currentLevel.Index, currentLevel.maxStar, OnStartLevel);

        ServiceLocator.Find<EventManager>().Propagate(new MatchInfoOpenEvent(currentLevel.config.id,
            "ondemand",
            "core_campaign"), this);

        pageNumber = 0; //retry should be zero
    }

    private void ShowLuckyWheel()
    {
        var levelManager = ServiceLocator.Find<LevelManager>();
        var nextLevel = levelManager.NextNormalLevel();

        // The next normal level is made current first, so CurrentLevelWon in the success callback
        // marks that level.
        levelManager.SetCurrentLevel(nextLevel.id);
        
        ServiceLocator.Find<UIManager>().OpenPopup<Popup_LuckyWheel>().Setup(nextLevel.config.id,
            () =>
            {
                // The flag is consumed only here; the other callback does nothing, so leaving the
                // wheel that way keeps the LuckyWheel flag, and the next Setup opens the wheel
                // again.
                ServiceLocator.Find<BlackboardManager>().Consume(new LuckyWheel());
                ServiceLocator.Find<LevelManager>().CurrentLevelWon();
                SetupLevelNodeIcons();
            }, () => { });
    }

    private void OnStartLevel(LevelManager.LevelData levelData, bool isFreeEntry)
    {
        // The level is made current before any event is sent or the scene loads.
        ServiceLocator.Find<LevelManager>().SetCurrentLevel(levelData.id);

        ServiceLocator.Find<EventManager>().Propagate(new LevelPlayButtonPressedGameEvent(), this);
        // A fresh match id is set before LoadMatchEvent is sent.
        ServiceLocator.Find<AdjustAnalyticsManager>().SetMatchId(MathExtra.UniqueNumber());

        // A free entry reports 0 gems; otherwise the chunk's levelEntryPrice is reported.
        ServiceLocator.Find<EventManager>().Propagate(new LoadMatchEvent(
            pageNumber,
            levelData.id, // inventory/case ID
            Analytics.Activity.Source.CoreCampaign.Value.ToString(), // inventory/case
            isFreeEntry? 0 : chunkData.config.levelEntryPrice // gem spent
        ), this);

        // The handler is added after LoadScene, which finishes loading on a later frame, so the
        // load is still caught; it removes itself, so it runs on that load alone.
        SceneManager.LoadScene("Game");
        void OnSceneLoaded(Scene scene, LoadSceneMode sceneLoadMode)
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            Close();
        }
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    public void OnClickPlusIcon()
    {
        var shopItems = ServiceLocator.Find<ShopManager>().GetSortedShopItems();

        ServiceLocator.Find<UIManager>().OpenPopup<Popup_Shop>().Setup(
            shopItems, (item, purchaseToken) => { 
                // Purchases and failures are reported with page 1 and the "house" source, and the
                // popup receives "task_page" and "plus_icon".
                item.Apply(1, 
                    "house",
                    "button", 
                    purchaseToken); 
            },
            (item, message) => {
                item.Failed(1,
                    "house",
                    "button");
            },
            "task_page",
            "plus_icon");

        ServiceLocator.Find<SoundManager>().PlayGeneralClick();
    }

    public override void Back()
    {
        // Back is ignored while a TutorialSuite popup is open.
        if (ServiceLocator.Find<UIManager>().GetPopupInstance<TutorialSuite>() != null)
        {
            return;
        }
        base.Back();

        // callback runs after the base Back and before the click sound.
        callback();

        ServiceLocator.Find<SoundManager>().PlayGeneralClick();
    }
}
