/*
 * Drives the horizontally scrolling saga map scene: Start creates one portion per prefab, deals
 * the sorted level list out to their node icons and sizes the scroll content, then a delayed
 * SetupMapScroll focuses a level and runs GeneralSetup. GeneralSetup queues start-of-map popups as
 * commands on a UiActionQueueManager, each taking a completion callback, and the last one unblocks
 * input. Level selection, chunk completion and blackboard flags move the pin between node icons
 * found through the portions, then open level or chunk popups. Scrolling loads portions near the
 * visible one and unloads the one that leaves that range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Analytics.Activity;
using DG.Tweening;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Base.Logging;
using Norbevex.Foundation.Base.PersistentData;
using Norbevex.Foundation.Extensions;
using Norbevex.Foundation.Unity;
using Solitaire.Utiltiy.Base;
using UnityEngine;
using UnityEngine.UI;

public class MapSagaPresenter : MonoBehaviour
{
   public ScrollRect scrollRect;
   public RectTransform mapPortionContent;
   public PinPresenter pinPresenter;
   
   public List<MapPortionPresenter> mapPortionPrefabs;
   public string mapPortionPrefabsPath;
   
   public int numberOfPortions;
   public int scrollRectPotionSizeInPixels;
   public int mapPortionSizeInPixels;

   public MapHudPresenter mapHudPresenter;
   public HarvestIcon harvestPresenter;
   public RectTransform coinIcon;
   public HarvestCoinRewardFlow coinRewardFlow;
   public LoadingPresenter loadingPresenter;
   
   public UnityEngine.Events.UnityEvent blockUiInput;
   public UnityEngine.Events.UnityEvent unblockUiInput;

   [SerializeField]
   private DialoguePresenter dialoguePresenter;
   
   public HorizontalScrollViewController scrollViewController;

   private ChunkManager chunkManager;
   private LevelManager levelManager;

   /// <summary>
   /// Portions are keyed by their own index; CurrentPortionIndexChanged looks them up by 1-based
   /// position, so the indices are expected to cover 1 to numberOfPortions.
   /// </summary>
   private Dictionary<int, MapPortionPresenter> mapPortionPresenters;

   private readonly UiActionQueueManager uiActionQueueManager = new UiActionQueueManager();

   private void Awake()
   {
      ServiceLocator.Find<SeganX.UIManager>().SetCamera(Camera.main);
      ServiceLocator.Find<SoundManager>().PlayMapMusic();
      ServiceLocator.Find<ConfigurationManager>().Configure(this);
   }

   /// <summary>
   /// Number of portions kept loaded on each side of the current one; with 2, current portion 5
   /// keeps portions 3 to 7 loaded.
   /// </summary>
   private const int NUMBER_OF_EXTRA_PORTIONS_LOADED = 2;

   public void Start()
   {
      // Input stays blocked until the last queued command in GeneralSetup, or its else branch,
      // unblocks it.
      blockUiInput.Invoke();
      chunkManager = ServiceLocator.Find<ChunkManager>();
      levelManager = ServiceLocator.Find<LevelManager>();
      
      mapPortionContent.RemoveChildren();
      
      RectTransform mapContentInScrollView = scrollRect.content;
      // Width scales with the portion count, so 5 portions of 1080 pixels give 5400. The scroll
      // content and the portion container each use their own per-portion size.
      mapContentInScrollView.sizeDelta = new Vector2(numberOfPortions * scrollRectPotionSizeInPixels, mapContentInScrollView.sizeDelta.y);
      mapPortionContent.sizeDelta = new Vector2(numberOfPortions * mapPortionSizeInPixels, mapPortionContent.sizeDelta.y);

      scrollRect.horizontalNormalizedPosition = 0f;
      scrollViewController.Setup(scrollRect, numberOfPortions);
      scrollRect.onValueChanged.AddListener(scrollViewController.OnScroll);
      
      mapPortionPresenters = new Dictionary<int, MapPortionPresenter>(numberOfPortions);
      foreach (MapPortionPresenter portion in mapPortionPrefabs)
      {
         MapPortionPresenter newPortionPresenter = Instantiate(portion, mapPortionContent, false);
         newPortionPresenter.Setup(chunkManager, levelManager, OnTapLevelNode);
         mapPortionPresenters.Add(newPortionPresenter.index, newPortionPresenter);
      }
      
      List<LevelManager.LevelData> allLevelDatas = levelManager.GetAllLevelDataSortedByChunkAndLevelIndex();
      var portions = mapPortionPresenters.Values.ToList();
      // Levels are dealt out consecutively: with portions of 10 and 12 icons, the first takes
      // sorted levels 0 to 9 and the second takes 10 to 21. GetRange throws if the sorted list
      // holds fewer levels than the icons still to fill.
      for (int portionIdx = 0, levelIdx = 0; portionIdx < portions.Count; portionIdx++)
      {
         int iconNumber = portions[portionIdx].NodeIconsNumber();
         portions[portionIdx].SetupNodes(allLevelDatas.GetRange(levelIdx, iconNumber));
         levelIdx += iconNumber;
      }
      
      ServiceLocator.Find<AdjustAnalyticsManager>().mapPageNumber = 1;
      
      SetupMapHud();
      // Scroll focusing runs after a 0.01 second delay through UnityClock rather than inside
      // Start.
      ServiceLocator.Find<UnityClock>().Schedule(0.01f, SetupMapScroll, this);
   }

   private void SetupMapScroll()
   {
      scrollViewController.AddOnCurrentItemIndexChangedListener(CurrentPortionIndexChanged);

      // The focused level is the last played one, unless that is 0 or a challenge level, in which
      // case it is the highest won level; if that is also 0, it is the level with Index 1 in chunk
      // 1. Short-circuiting keeps GetLevelDataById from being called with 0.
      int toBeFocusedLevelId = levelManager.LastPlayedLevel();
      if (toBeFocusedLevelId == 0 || levelManager.GetLevelDataById(toBeFocusedLevelId).IsChallengeLevel)
         toBeFocusedLevelId = levelManager.MaxWonLevel();

      if (toBeFocusedLevelId == 0)
         toBeFocusedLevelId = levelManager.GetChunkLevelsSortedByIndex(1).First(x => x.Index == 1).id;

      var toBeFocusedLevelData = levelManager.GetLevelDataById(toBeFocusedLevelId);

      chunkManager.SetCurrentChunk(toBeFocusedLevelData.ChunkId);
      levelManager.SetCurrentLevel(toBeFocusedLevelData.id);

      LevelNodeIcon levelNodeIcon = GetLevelNodeIconOf(toBeFocusedLevelData);

      // Falls back to the minimum scroll position when no portion holds the focused level's icon.
      float minScrollAnchoredPosition = scrollViewController.MinScrollAnchoredPosition();
      float anchoredPosition = minScrollAnchoredPosition;
      if (levelNodeIcon != null)
      {
         anchoredPosition =
            scrollViewController.GetScrollAnchoredPositionOfItem(levelNodeIcon.transform.AsRectTransform());
         
      }

      scrollRect.content.SetAnchordPositionX(anchoredPosition);
      // Triggers the first loading by hand as a change from item 0 to item 1, which
      // CurrentPortionIndexChanged shifts to portions 1 and 2. That loads portions 1 to 4, capped
      // by numberOfPortions, and unloads nothing because the target is -1.
      if (minScrollAnchoredPosition <= anchoredPosition)
      {
         CurrentPortionIndexChanged(0, 1);
      }
 
      // levelNodeIcon is null when no portion holds the level; the pin then stays where it is.
      if (levelNodeIcon != null)
         pinPresenter.SetPinPosition(levelNodeIcon.transform);
      GeneralSetup();
      ServiceLocator.Find<EventManager>().Propagate(new SceneLoadingFinished(), this);
   }

   private void GeneralSetup()
   {
      ServiceLocator.Find<EventManager>().Propagate(new GameStarted(), this);
      // A BackToMap flag, which CheckBlackboard consumes, skips all start-of-map popups and only
      // unblocks input.
      if (!CheckBlackboard())
      {
         if (dialoguePresenter.IsEpilogueDialogueAvailable())
         {
            ServiceLocator.Find<BlackboardManager>().ConsumeAll();
            uiActionQueueManager.AddUiCommand(ShowEpilogueDialogue);
         }
         
         if (ServiceLocator.Find<DailyRewardManager>().IsDailyRewardAvailable())
         {
            uiActionQueueManager.AddUiCommand(ShowDailyReward);
         }
      
         // The rate-us check, the blackboard level check and the final unblock are queued every
         // time; the other popups are queued only when their managers report them available.
         uiActionQueueManager.AddUiCommand(ServiceLocator.Find<RateUsManager>().CheckForRateUsPresentation);

         if (ServiceLocator.Find<LiveOpsSpecialOfferManager>().IsAvailableForPoppingUp())
         {
            uiActionQueueManager.AddUiCommand(ShowLiveOpsSpecialOffer);
         }
         
         if (ServiceLocator.Find<CustomOfferManager>().IsCustomOfferAvailable())
         {
            uiActionQueueManager.AddUiCommand(ShowCustomOffer); 
         }
         uiActionQueueManager.AddUiCommand(CheckForBlackboardLevel);
         uiActionQueueManager.AddUiCommand((callback) => unblockUiInput.Invoke());
         uiActionQueueManager.ExecuteQueue(null);
      }
      else unblockUiInput.Invoke();
      
      ServiceLocator.Find<EventManager>().Propagate(new MapOpenEvent("campaign",1,"ondemand"), this);
   }

   /// <summary>
   /// The chain after the dialogue's second callback is the chunk-finish popup, then ChunkFinished,
   /// the house-fixing effect and finally the move to the next chunk, which receives onFinish.
   /// chunkData is read once here, so the chain keeps using this chunk even though
   /// MapSetupAfterChunkFinish changes the current chunk.
   /// </summary>
   private void ShowEpilogueDialogue(Action onFinish)
   {
      ChunkManager.ChunkData chunkData = chunkManager.CurrentChunk();
      dialoguePresenter.Setup(onFinish, () =>
      {
            ServiceLocator.Find<SeganX.UIManager>().OpenPopup<Popup_ChunkFinish>().Setup(chunkData, () =>
            {
               ServiceLocator.Find<ChunkManager>().ChunkFinished(chunkData.id);
               ShowHouseFixingEffect(chunkData, () =>
               {
                  MapSetupAfterChunkFinish(chunkData, onFinish);
               });
            });
      });
   }

   private void ShowHouseFixingEffect(ChunkManager.ChunkData chunkData, Action onFinish)
   {
      // GetChunkIconOf also loads the chunk spines of the portion holding the icon before the
      // effect plays.
      ChunkIcon currentChunkIcon = GetChunkIconOf(chunkData);
      currentChunkIcon.ShowEffect(() =>
      {
         currentChunkIcon.RefreshUi();
      },1.3f, () =>
      {
         onFinish();
      });
   }

   private void MapSetupAfterChunkFinish(ChunkManager.ChunkData chunkData, Action onFinish)
   {
      // The current level is still the last level of the finished chunk here; it changes only
      // further down.
      LevelNodeIcon previousIcon = GetLevelNodeIconOf(levelManager.CurrentLevel());
      previousIcon.RefreshUi();
      
      // The next chunk is found by Index + 1. A null result means the finished chunk was the last,
      // so only the HUD is refreshed before onFinish.
      ChunkManager.ChunkData nextChunkData = chunkManager.GetChunkDataByIndex(chunkData.Index + 1);
      if (nextChunkData == null)
      {
         SetupMapHud(); 
         onFinish();
         return;
      }

      LevelManager.LevelData nextLevelData = levelManager.GetChunkLevelsSortedByIndex(nextChunkData.id).First(x => x.Index == 1);
      LevelNodeIcon newLevelIcon = GetLevelNodeIconOf(nextLevelData);
      newLevelIcon.RefreshUi();
      
      levelManager.SetCurrentLevel(nextLevelData.id);
      chunkManager.SetCurrentChunk(nextLevelData.ChunkId);

      // Input stays blocked while the pin travels and is unblocked in the completion callback,
      // before the HUD refresh and onFinish.
      blockUiInput.Invoke();
      pinPresenter.MovePinFromTo(previousIcon.transform, newLevelIcon.transform, () =>
      {
         unblockUiInput.Invoke();
         SetupMapHud();
         onFinish();
      }, 0.1f);
   }

   private void SetupMapHud()
   {
      mapHudPresenter.Setup();
      harvestPresenter.Init(this);
      harvestPresenter.Setup();
   }

   /// <summary>
   /// Returns true at most once per BackToMap flag, since a found flag is consumed right away.
   /// </summary>
   private bool CheckBlackboard()
   {
      BlackboardManager blackboard = ServiceLocator.Find<BlackboardManager>();
      if (blackboard.Has(new BackToMap()))
      {
         blackboard.Consume(new BackToMap());
         return true;
      }

      return false;
   }
   
   /// <summary>
   /// Flags are checked in the order NextLevel, RetryLevel, LuckyWheel. The first two are consumed
   /// here after their handler starts, while LuckyWheel is consumed only from the wheel popup's
   /// callback. With no flag, onFinish runs at once.
   /// </summary>
   private void CheckForBlackboardLevel(Action onFinish)
   {
      BlackboardManager blackboard = ServiceLocator.Find<BlackboardManager>();
      if (blackboard.Has(new NextLevel()))
      {
         ShowNextLevel(onFinish);
         blackboard.Consume(new NextLevel());
      } 
      else if (blackboard.Has(new RetryLevel()))
      {
         ShowRetryLevel(onFinish);
         blackboard.Consume(new RetryLevel());
      } 
      else if (blackboard.Has(new LuckyWheel()))
      {
         // After the wheel, ShowNextLevel continues from the level that ShowLuckyWheel has already
         // made current.
         ShowLuckyWheel(() => ShowNextLevel(onFinish));
      }
      else onFinish();
   }

   private void ShowNextLevel(Action onFinish)
   {
      // A null next normal level ends the step without moving the pin.
      LevelManager.LevelData nextLevelData = levelManager.TryGetNextNormalLevel();
      if (nextLevelData == null)
      {
         onFinish();
         return;
      }
      
      LevelManager.LevelData currentLevelData = levelManager.CurrentLevel();
      
      LevelNodeIcon previousIcon = GetLevelNodeIconOf(currentLevelData);
      LevelNodeIcon newLevelIcon = GetLevelNodeIconOf(nextLevelData);
      newLevelIcon.RefreshUi();
      
      // Once the pin arrives, onFinish runs first and then OnSelectLevel opens the level start
      // flow.
      pinPresenter.MovePinFromTo(previousIcon.transform, newLevelIcon.transform, () =>
      {
         onFinish();
         OnSelectLevel(nextLevelData);
      }, 0.1f);
      ServiceLocator.Find<EventManager>().Propagate(new MatchInfoOpenEvent(nextLevelData.config.id,
         "ondemand", "core_campaign"), this);
   }
   
   private void ShowRetryLevel(Action onFinish)
   {
      LevelManager.LevelData retryLevelData = levelManager.CurrentLevel();
      // Unlike ShowNextLevel, this moves no pin and reopens the current level right away.
      onFinish();
      OnSelectLevel(retryLevelData);
      ServiceLocator.Find<EventManager>().Propagate(new MatchInfoOpenEvent(retryLevelData.config.id,
         "ondemand", "core_campaign"), this);
      
   }

   private void ShowLuckyWheel(Action onFinish)
   {
      LevelManager.LevelData nextLevelData = levelManager.NextNormalLevel();
      LevelManager.LevelData currentLevelData = levelManager.CurrentLevel();
      
      // The previous icon is looked up before the current level is switched to the next one, and
      // the switch happens before the pin starts moving.
      LevelNodeIcon previousIcon = GetLevelNodeIconOf(currentLevelData);
      levelManager.SetCurrentLevel(nextLevelData.id);
      LevelNodeIcon newLevelIcon = GetLevelNodeIconOf(nextLevelData);
      

      var mapPortion = GetMapPortionPresenterOf(nextLevelData);
      
      pinPresenter.MovePinFromTo(previousIcon.transform, newLevelIcon.transform, () =>
      {
         unblockUiInput.Invoke();
         // The first popup callback consumes the LuckyWheel flag, marks the now-current level as
         // won and rebinds the nodes of its portion; the second callback is the ShowNextLevel
         // continuation.
         ServiceLocator.Find<SeganX.UIManager>().OpenPopup<Popup_LuckyWheel>().Setup(nextLevelData.config.id, () =>
         {
            ServiceLocator.Find<BlackboardManager>().Consume(new LuckyWheel());
            ServiceLocator.Find<LevelManager>().CurrentLevelWon();
            mapPortion.SetupNodes();
         }, onFinish);
      }, 0.1f);
   }
   
   /// <summary>
   /// Input is blocked during the pin move, and OnSelectLevel unblocks it once the pin arrives.
   /// </summary>
   private void OnTapLevelNode(LevelManager.LevelData levelData)
   {
      LevelManager.LevelData currentLevelData = levelManager.CurrentLevel();
      LevelNodeIcon previousIcon = GetLevelNodeIconOf(currentLevelData);
      LevelNodeIcon newLevelIcon = GetLevelNodeIconOf(levelData);
      
      blockUiInput.Invoke();
      pinPresenter.MovePinFromTo(previousIcon.transform, newLevelIcon.transform, () =>
      {
         OnSelectLevel(levelData);
      }, 0.1f);
   }

   private void OnSelectLevel(LevelManager.LevelData levelData)
   {
      unblockUiInput.Invoke();
      levelManager.SetCurrentLevel(levelData.id);
      chunkManager.SetCurrentChunk(levelData.ChunkId);
      // With a prologue pending, the level start popup opens from the dialogue's first callback
      // and OnEpilogueDialogueFinished is passed as the second; otherwise the popup opens
      // directly.
      if (dialoguePresenter.IsPrologueDialogueAvailable())
      {
         
         dialoguePresenter.Setup(() =>
         {
            ServiceLocator.Find<SeganX.UIManager>().OpenPopup<Popup_LevelStart>().Setup(levelData, levelData.id, 
               levelData.Index, levelData.maxStar, OnStartLevel);
         }, OnEpilogueDialogueFinished);
         return;
      }
      ServiceLocator.Find<SeganX.UIManager>().OpenPopup<Popup_LevelStart>().Setup(levelData, levelData.id,
         levelData.Index, levelData.maxStar, OnStartLevel);
   }

   /// <summary>
   /// The entry price sent with LoadMatchEvent is 0 for a free entry and otherwise the chunk's
   /// levelEntryPrice. A new unique match id is set before the event, then the scene switches to
   /// Game.
   /// </summary>
   private void OnStartLevel(LevelManager.LevelData levelData,bool isFreeEntry)
   {
      ChunkManager.ChunkData chunk = chunkManager.GetChunkDataById(levelData.ChunkId);
      ServiceLocator.Find<EventManager>().Propagate(new LevelPlayButtonPressedGameEvent(), this);
      ServiceLocator.Find<AdjustAnalyticsManager>().SetMatchId(MathExtra.UniqueNumber());
      ServiceLocator.Find<EventManager>().Propagate(
         new LoadMatchEvent(1, levelData.id, 
            Source.CoreCampaign.Value.ToString(),isFreeEntry ? 0 : chunk.config.levelEntryPrice), this);
      GoToGame();
   }
   
   /// <summary>
   /// Linear search over portions that returns null when no portion holds a node for the level.
   /// </summary>
   private LevelNodeIcon GetLevelNodeIconOf(LevelManager.LevelData levelData)
   {
      LevelNodeIcon targetIcon = null;
      foreach (MapPortionPresenter portion in mapPortionPresenters.Values)
      {
         if (portion.HasLevelNode(levelData))
         {
            targetIcon = portion.GetLevelNodeOf(levelData);
            break;
         }
      }
      return targetIcon;
   }

   private MapPortionPresenter GetMapPortionPresenterOf(LevelManager.LevelData levelData)
   {
      MapPortionPresenter filteredMapPortionPresenter = null;
      foreach (MapPortionPresenter portion in mapPortionPresenters.Values)
      {
         if (portion.HasLevelNode(levelData))
         {
            filteredMapPortionPresenter = portion;
            break;
         }
      }
      return filteredMapPortionPresenter;
   }
   
   /// <summary>
   /// Besides finding the icon, this loads the owning portion's chunk spines so the returned icon
   /// is set up; it returns null if no portion has the icon.
   /// </summary>
   private ChunkIcon GetChunkIconOf(ChunkManager.ChunkData chunkData)
   {
      ChunkIcon targetIcon = null;
      foreach (MapPortionPresenter portion in mapPortionPresenters.Values)
      {
         if (portion.HasChunkIcon(chunkData))
         {
            targetIcon = portion.GetChunkIconOf(chunkData);
            portion.LoadChunkSpines();
            break;
         }
      }
      return targetIcon;
   }

   private void ShowDailyReward(Action onFinish)
   {
      ServiceLocator.Find<SeganX.UIManager>().OpenPopup<Popup_DailyReward>().Setup(coinIcon.position, onFinish);
   }
   
   private void ShowCustomOffer(Action onFinish)
   {
      CustomOfferManager customOfferManager = ServiceLocator.Find<CustomOfferManager>();
      // The offer pops up at most once while the seen flag stays set, because the flag is set
      // before showing and a set flag finishes the step at once.
      if (customOfferManager.IsCustomOfferSeenInStartOfSession())
      {
         onFinish();
         return;
      }

     
      customOfferManager.SetCustomOfferSeenInStartOfSession(true);
      customOfferManager.ShowCustomOffer("map_campaign", "on_demand", onFinish);
   }
   
   private void ShowLiveOpsSpecialOffer(Action onFinish)
   {
      LiveOpsSpecialOfferManager liveOpsSpecialOfferManager = ServiceLocator.Find<LiveOpsSpecialOfferManager>();
      ServiceLocator.Find<SeganX.UIManager>().OpenPopup<Popup_SpecialOfferLiveOps>()
         .Setup(liveOpsSpecialOfferManager.CurrentConfig(), (item, purchaseToken) =>
         {
            item.Apply(1,"map_campaign", "on_demand", purchaseToken);
            liveOpsSpecialOfferManager.AnOfferPurchasedSuccessfully();
            onFinish();
         }, onFinish, "map_campaign", "on_demand");
      // The seen flag is set right after the popup opens. onFinish is passed both inside the
      // purchase callback and as a separate argument.
      liveOpsSpecialOfferManager.SetIsLiveOpsSpecialOfferSeenInSession(true);
   }
   
   private void GoToGame()
   {
      ServiceLocator.Find<SceneLoadingManager>().GoToScene(SceneName.MapSaga, SceneName.Game);
   }

   /// <summary>
   /// Controller indices are 0-based and are shifted to the 1-based portion keys. For example, with
   /// 8 portions, moving from 1-based 4 to 5 loads 3 to 7 and unloads 4 - 2 = 2, the portion just
   /// left outside the window. Moving back from 5 to 4 loads 2 to 6 and unloads 5 + 2 = 7.
   /// </summary>
   private void CurrentPortionIndexChanged(int previousIndex, int currentIndex)
   {
      currentIndex++;
      previousIndex++;

      int startOfPortionsLoaded = Math.Max(currentIndex - NUMBER_OF_EXTRA_PORTIONS_LOADED, 1);
      int endOfPortionsLoaded = Math.Min(currentIndex + NUMBER_OF_EXTRA_PORTIONS_LOADED, numberOfPortions);
      for(int portionIdx = startOfPortionsLoaded; portionIdx <= endOfPortionsLoaded; ++portionIdx)
      {
         mapPortionPresenters[portionIdx].LoadNodes();
         mapPortionPresenters[portionIdx].LoadChunkSpines();
      }

      int scrollDirection = currentIndex < previousIndex ? -1 : 1;
      int targetPortionToUnload = previousIndex - (scrollDirection * NUMBER_OF_EXTRA_PORTIONS_LOADED);
      
      if (targetPortionToUnload >= 1 && targetPortionToUnload <= numberOfPortions)
      {
         mapPortionPresenters[targetPortionToUnload].UnloadNodes();
         mapPortionPresenters[targetPortionToUnload].UnloadChunkSpines();
      }
   }
   
   public void ShowHarvestAnimation()
   {
      // Each passed chunk's icon plays its harvest animation and starts a coin flow toward
      // coinIcon; the icons are searched across all portions.
      IEnumerable<ChunkManager.ChunkData> passedChunksData = chunkManager.GetAllData().Where(x => x.isPassed);
      List<ChunkIcon> allChunkIcons = GetAllChunkIconsInMap();

      foreach (ChunkManager.ChunkData chunk in passedChunksData)
      {
         ChunkIcon chunkIcon = allChunkIcons.Find(x => x.chunkId == chunk.id);
         chunkIcon.PlayHarvestAnimation();
         coinRewardFlow.Setup(chunkIcon.GetChunkRewardFlowSource(), coinIcon, () => { });
      }
   }

   private void OnEpilogueDialogueFinished()
   {
      // Marks the chunk that is current when the popup confirms as finished.
      ServiceLocator.Find<SeganX.UIManager>().OpenPopup<Popup_ChunkFinish>().Setup(chunkManager.CurrentChunk(), () =>
      {
         ServiceLocator.Find<ChunkManager>().ChunkFinished(ServiceLocator.Find<ChunkManager>().CurrentChunk().id);
      });
   }

   public void OnClickAnqaribSign()
   {
      // Shows a fixed text through InGameMessageLogger when the sign is tapped.
      ServiceLocator.Find<InGameMessageLogger>().Log("مراحل جدید به زودی اضافه می\u200Cشوند.");
   }

   private List<ChunkIcon> GetAllChunkIconsInMap()
   {
      var allChunkIconsInMap = new List<ChunkIcon>();
      foreach (MapPortionPresenter portion in mapPortionPresenters.Values)
      {
         allChunkIconsInMap.AddRange(portion.GetAllChunkPresenters());
      }

      return allChunkIconsInMap;
   }

   private void LateUpdate()
   {
      if (Input.GetKeyDown(KeyCode.Escape))
      {
         // Escape does nothing while any popup is open. Otherwise it asks for confirmation;
         // confirming stops the map music and saves persistent data before quitting, and
         // cancelling does nothing.
         if (ServiceLocator.Find<SeganX.UIManager>().CurrentPopup != null)
            return;

         ServiceLocator.Find<SeganX.UIManager>().OpenPopup<Popup_Confirmation>().Setup(string.Empty, () =>
         {
            ServiceLocator.Find<SoundManager>().StopMapMusic();
            ServiceLocator.Find<PersistentDataManager>().Save();
            Application.Quit();
         }, () =>
         {
            
         });
      }
   }

   /// <summary>
   /// Start reads numberOfPortions to size the content and the portion dictionary, so values set
   /// after Start do not resize the map.
   /// </summary>
   public void SetMapPortionPresenterPrefabsPathAndNumber(string path, int number)
   {
      mapPortionPrefabsPath = path;
      numberOfPortions = number;
   }
}
