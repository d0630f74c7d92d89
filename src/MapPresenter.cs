/*
 * Runs the campaign map scene: it prepares the two map pages, their chunk icons and the HUD,
 * routes a return from a level to the chunk popup, and queues the start-of-session popups. Awake
 * sets up the camera, the music, a one-time trailer and the lucky wheel service. Start resolves
 * ChunkManager, runs GeneralSetup and reopens the page saved in LastMapOpen. Chunk popups get
 * Start as their callback, so closing one rebuilds the map through the same path. The saved page
 * lives in PlayerPrefs; the page buttons set it, and quitting clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Advertisement;
using DG.Tweening;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Logging;
using Norbevex.Foundation.Unity;
using Norbevex.Foundation.Unity.Broadcasters;
using Norbevex.Foundation.Unity.Utilities;
using SeganX;
using Solitaire.Utiltiy.Base;
using Solitaire.Utiltiy.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Analytics;

public class MapPresenter : MonoBehaviour
{
    public MapHorizontalScroll mapHorizontalScroll;
    public MapHorizontalScroll mapHorizontalScroll_2;
    public MapHudPresenter mapHudPresenter;
    public HarvestIcon harvestPresenter;
    public RectTransform coinIcon;
    public HarvestCoinRewardFlow coinRewardFlow;
    public LoadingPresenter loadingPresenter;

    public List<ChunkIcon> chunks;
    public List<ChunkIcon> chunks_2;

    public UnityEvent callback;

    /// <summary>
    /// Holds the popups shown on entering the map; each command takes a completion Action, as
    /// ShowDailyReward's signature shows.
    /// </summary>
    private readonly UiActionQueueManager uiActionQueueManager = new UiActionQueueManager();
    private LuckyWheelController luckyWheelController;
    private ChunkManager chunkManager;

    /// <summary>
    /// Saved map page: 1 or 2 selects that page in Start, while 0, the default and the value
    /// written on quit, activates neither page.
    /// </summary>
    public int LastMapOpen
    {
        get => PlayerPrefs.GetInt("LastMapOpen", 0);
        set => PlayerPrefs.SetInt("LastMapOpen", value);
    }

    private void Awake()
    {
        ServiceLocator.Find<UIManager>().SetCamera(Camera.main);
        ServiceLocator.Find<SoundManager>().PlayMapMusic();

        // The trailer plays only while the isTrailerPlayed flag is 0, and the flag is set right
        // afterwards, so it plays at most once while PlayerPrefs keep the flag.
        if (PlayerPrefs.GetInt("isTrailerPlayed", 0) == 0) 
        {
            Handheld.PlayFullScreenMovie("RalteVo_Quality.mp4", Color.black, FullScreenMovieControlMode.Minimal, FullScreenMovieScalingMode.AspectFit);
            PlayerPrefs.SetInt("isTrailerPlayed", 1);
        }

        ServiceLocator.Find<EventManager>().Propagate(new GameStarted(), this);

        mapHorizontalScroll.Setup();

        luckyWheelController = new LuckyWheelController();
        // The controller is registered here and unregistered in OnDestroy, so it can be found only
        // while this scene object lives.
        ServiceLocator.Register(luckyWheelController);
    }

    public void Start()
    {
        // chunkManager is resolved here rather than in Awake, and the Activate methods read it, so
        // they must not run before Start.
        chunkManager = ServiceLocator.Find<ChunkManager>();

        GeneralSetup();
        
        if(LastMapOpen == 1)
            ActivateFirstMap();
        else if(LastMapOpen == 2)
            ActivateSecondMap();
    }

    private void GeneralSetup()
    {
        SetupMapScroll();
        SetupChunks();
        mapHudPresenter.Setup();
        harvestPresenter.Init(this);
        harvestPresenter.Setup();
        // These checks also ran inside mapHudPresenter.Setup; they run again after the harvest
        // presenter is set up.
        mapHudPresenter.CheckForHarvestButtonAvailability();
        mapHudPresenter.CheckForChallengeButtonAvailability();
        
        // A pending blackboard flag opens the chunk popup instead, which skips the entry popups
        // and the MapOpenEvent for this pass.
        if (CheckBlackboard()) return;
        

        if (ServiceLocator.Find<DailyRewardManager>().IsDailyRewardAvailable())
        {
            uiActionQueueManager.AddUiCommand(ShowDailyReward);
        }

        uiActionQueueManager.AddUiCommand(ServiceLocator.Find<RateUsManager>().CheckForRateUsPresentation);

        if (ServiceLocator.Find<CustomOfferManager>().IsCustomOfferAvailable())
        {
            uiActionQueueManager.AddUiCommand(ShowCustomOffer);
        }
        
        uiActionQueueManager.ExecuteQueue();

        // Any saved value other than 2, including 0, is reported as page 1.
        var pageId = LastMapOpen == 2? 2 : 1;

        ServiceLocator.Find<EventManager>().Propagate(new MapOpenEvent("campaign", pageId, "ondemand"), this);
    }

    /// <summary>
    /// Sets up only the first page's chunk icons; the second page's icons are set up when that page
    /// is activated.
    /// </summary>
    public void SetupChunks()
    {
        foreach (var chunk in chunks)
        {
            chunk.Setup(chunkManager);
        }
    }
    
    /// <summary>
    /// Each of the four flags opens the current chunk's popup with Start as its callback; the flags
    /// are left here for Popup_Chunk to consume.
    /// </summary>
    private bool CheckBlackboard()
    {
        var blackboard = ServiceLocator.Find<BlackboardManager>();

        if (blackboard.Has(new NextLevel()))
        {
            ShowNextLevel();
            return true;
        }

        if (blackboard.Has(new RetryLevel()))
        {
            ShowRetryLevel();
            return true;
        }

        if (blackboard.Has(new BackToMap()))
        {
            ShowChunk();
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
        var chunkData = ServiceLocator.Find<ChunkManager>().CurrentChunk();

        ServiceLocator.Find<UIManager>().OpenPopup<Popup_Chunk>().Setup(chunkData, Start);

    }

    private void ShowRetryLevel()
    {
        var chunkData = ServiceLocator.Find<ChunkManager>().CurrentChunk();

        ServiceLocator.Find<UIManager>().OpenPopup<Popup_Chunk>().Setup(chunkData, Start);
    }

    private void ShowChunk()
    {
        var chunkData = ServiceLocator.Find<ChunkManager>().CurrentChunk();

        ServiceLocator.Find<UIManager>().OpenPopup<Popup_Chunk>().Setup(chunkData, Start);
    }

    private void ShowLuckyWheel()
    {
        var chunkData = ServiceLocator.Find<ChunkManager>().CurrentChunk();

        ServiceLocator.Find<UIManager>().OpenPopup<Popup_Chunk>().Setup(chunkData, Start);
    }

    private void ShowDailyReward(Action onFinish)
    {
        ServiceLocator.Find<UIManager>().OpenPopup<Popup_DailyReward>().Setup(mapHudPresenter.coinLabel.transform.position, onFinish);
    }

    private void ShowCustomOffer(Action onFinish)
    {
        var customOfferManager = ServiceLocator.Find<CustomOfferManager>();

        // The seen flag is set before the offer is shown, so the offer appears at most once while
        // the manager keeps that flag.
        if (customOfferManager.IsCustomOfferSeenInStartOfSession())
            return;

        customOfferManager.SetCustomOfferSeenInStartOfSession(true);

        customOfferManager.ShowCustomOffer(
            "map_campaign",
            "on_demand",
            onFinish);
    }

    private void GoToGame()
    {
        SceneManager.LoadScene("Game");
    }

    private void SetupMapScroll()
    {
        var chunkManager = ServiceLocator.Find<ChunkManager>();
        var lastChunk = chunkManager.LastPlayedChunk();
        // Id 0 means no chunk has been played, so the scroll stays where Setup left it.
        if (lastChunk == 0)
        {
            return;
        }
        
        var lastChunkView = chunks.Find(x => x.chunkId == lastChunk);
        // A played chunk that is not on the first page scrolls to the last entry of chunks
        // instead.
        if (lastChunkView == default)
        {
            lastChunkView = chunks.Last();
        }

        mapHorizontalScroll.ScrollToPosition(lastChunkView.transform.AsRectTransform().anchoredPosition);
    }

    public void ShowHarvestAnimation()
    {
        var chunkManager = ServiceLocator.Find<ChunkManager>();

        // Every call plays the animation and starts a coin flow for each passed chunk on the first
        // page, not only for newly passed ones.
        foreach (var chunk in chunks)
        {
            var chunkId = chunk.chunkId;
            var isChunkPassed = chunkManager.GetChunkDataById(chunkId).isPassed;

            if (isChunkPassed)
            {
                chunk.PlayHarvestAnimation();
                coinRewardFlow.Setup(chunk.GetChunkRewardFlowSource(), coinIcon, () => { });
            }
        }
    }

    public void OnClickAnqaribSign()
    {
        ServiceLocator.Find<InGameMessageLogger>()
            .Log("مراحل جدید به زودی اضافه می‌شوند.");
    }

    public void OnClickNextMap()
    {
        loadingPresenter.gameObject.SetActive(true);
        // The loading overlay hides itself when its Setup callback fires; the page switch and the
        // save run right away without waiting for it.
        loadingPresenter.Setup(() => { loadingPresenter.gameObject.SetActive(false); });
        ActivateSecondMap();
        // Saving the page makes the next Start reopen it.
        LastMapOpen = 2;
        ServiceLocator.Find<EventManager>().Propagate(new MapOpenEvent("campaign", 2, "button"), this);
    }

    public void OnClickPreviousMap()
    {
        loadingPresenter.gameObject.SetActive(true);
        loadingPresenter.Setup(() => { loadingPresenter.gameObject.SetActive(false); });
        ActivateFirstMap();
        LastMapOpen = 1;
        ServiceLocator.Find<EventManager>().Propagate(new MapOpenEvent("campaign", 1, "button"), this);
    }

    private void ActivateFirstMap()
    {
        mapHorizontalScroll.gameObject.SetActive(true);
        mapHorizontalScroll_2.gameObject.SetActive(false);

        mapHorizontalScroll.Setup();
        mapHorizontalScroll.gameObject.SetActive(true);

        var lastMap1Chunk = chunkManager.LastPlayedChunk();
        if (lastMap1Chunk != 0)
        {
            var lastMap1ChunkView = chunks.Find(x => x.chunkId == lastMap1Chunk);
            if (lastMap1ChunkView == default)
            {
                lastMap1ChunkView = chunks.Last();
            }

            mapHorizontalScroll.ScrollToPosition(lastMap1ChunkView.transform.AsRectTransform().anchoredPosition);
        }
        
        // Tells the analytics manager which page is open.
        ServiceLocator.Find<AdjustAnalyticsManager>().mapPageNumber = 1;
    }
    
    private void ActivateSecondMap()
    {
        mapHorizontalScroll.gameObject.SetActive(false);
        mapHorizontalScroll_2.gameObject.SetActive(true);

        mapHorizontalScroll_2.Setup();

        // The second page's icons are set up on every activation, so they are refreshed from
        // ChunkManager each time.
        foreach (var chunk in chunks_2)
        {
            chunk.Setup(chunkManager);
        }

        var lastMap2Chunk = chunkManager.LastPlayedChunk();
        if (lastMap2Chunk != 0)
        {
            var lastMap2ChunkView = chunks_2.Find(x => x.chunkId == lastMap2Chunk);
            if (lastMap2ChunkView == default)
            {
                // Unlike the first page, a chunk that is missing from this page falls back to its
                // first entry.
                lastMap2ChunkView = chunks_2.First();
            }

            mapHorizontalScroll_2.ScrollToPosition(lastMap2ChunkView.transform.AsRectTransform().anchoredPosition);
        }
        
        ServiceLocator.Find<AdjustAnalyticsManager>().mapPageNumber = 2;
    }

    void LateUpdate()
    {
        if (UnityEngine.Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape is ignored while any popup is open.
            if (ServiceLocator.Find<UIManager>().CurrentPopup != null)
                return;

            ServiceLocator.Find<UIManager>().OpenPopup<Popup_Confirmation>().Setup(string.Empty, () => {

                ServiceLocator.Find<SoundManager>().StopMapMusic();

                // Quitting clears the saved page, so the next Start calls neither Activate method.
                LastMapOpen = 0;
                Application.Quit();
            }, () => { });
        }
    }

    void OnDestroy()
    {
        ServiceLocator.UnRegister(luckyWheelController);
    }
}
