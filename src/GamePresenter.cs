/*
 * Drives the on-screen side of a card-matching solitaire match in Unity: it builds a presenter
 * object for every tableau and draw-pile card, creates and wires the gameplay controllers, and
 * turns game-controller events into DOTween and clip animations. Start runs in a fixed order: it
 * reads settings and level config, creates the controllers, deals the tableau and deck, subscribes
 * animation and scoring listeners, and only then schedules StartGame for after the deal animation.
 * Every animation finds its visual through the shared cardPresenters dictionary. Cards in motion
 * draw above the rest through the ever-growing maxOrder counter, and cards that land on the
 * discard pile take the static targetOrderOffset. The undo, wild card and more-cards power-ups
 * spend inventory stock first and coins second, and open the shop otherwise. Win, lose and exit
 * paths save persistent data before leaving.
 */
using Analytics;
using Raltevo.Gameplay.Events;
using DG.Tweening;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Logging;
using Norbevex.Foundation.Base.PersistentData;
using Norbevex.Foundation.Unity;
using SeganX;
using Solitaire.Utiltiy.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.UI;
using static LevelConfig;

public class GamePresenter : MonoBehaviour
{
#region variables

    public Transform background;
    public CardPresenter cardPrefab;
    public CardPresenter cardPrefabBigCard;
    public CardPresenter cardPrefabBomb;
    public CardPresenter cardPrefabLadder;
    public CardPresenter cardPrefabBird;

    public RopePresenter ropePrefab;

    public LevelConfig levelConfig;

    /// <summary>
    /// Reads the current chunk's config on every access, so a chunk change takes effect at once
    /// without caching.
    /// </summary>
    public float chunkModifier
    {
        get { return chunkManager.CurrentChunk().config.chunkModifier; }
    }

    /// <summary>
    /// Upper bound applied to the usage counters in the undo and more-cards price formulas, so
    /// prices stop rising after this many purchases.
    /// </summary>
    public int chunkCapNumber
    {
        get { return chunkManager.CurrentChunk().config.chunkCapNumber; }
    }

    public Button undoButton;

    /// <summary>
    /// Holds running counts of undo, wild card and more-cards uses in this match; each power-up
    /// path increments its counter and reports it inside a PowerUpEvent.
    /// </summary>
    private AnalyticsStatController analyticsStatController =
        new AnalyticsStatController();

    public Transform tableau;
    public Transform drawPile;
    public Transform discardPile;
    public Transform lockCloudsParent;
    public Transform ladderDestination;
    public Transform ropesParent;
    public GameHudPresenter hudPresenter;

    public StreakHudPresenter streakHudPresenter;
    public MissionTrackingPresenter missionTrackingPresenter;
    /// <summary>
    /// Evaluates to 0.7936.
    /// </summary>
    public static readonly float BigCardScaleDown = 793.6f / 1000;

    public Transform wildCardSourceLocation;

    public HudStarBar hudStarBar;

    public AnimationClip discardFromDeckClip;

    /// <summary>
    /// Horizontal step in local units between adjacent draw-pile cards; each later card sits this
    /// far further left and 0.001 deeper in z.
    /// </summary>
    public static readonly float drawPileCardsOffset = 0.15f;

    /// <summary>
    /// Sorting order given to the next card that lands on the "Discard" layer; each landing uses it
    /// and then increments it. It is static, so it outlives the scene and Start resets it to 1.
    /// </summary>
    public static int targetOrderOffset = 1;
    public AnimationClip faceUpClip;
    public AnimationClip MatchCard_LTR_1;
    public AnimationClip MatchCard_LTR_2;

    public AnimationClip MatchCard_RTL_1;
    public AnimationClip MatchCard_RTL_2;

    public AnimationClip WildCardCreation;
    public AnimationClip WildCardHint;

    public AnimationClip MoreCardAnimation;

    public AnimationClip streakRewardAnimation;
    public Transform streakRewardSourceLocation;

    public AnimationClip cardFallBack_1;
    public AnimationClip cardFallBack_2;

    public AnimationClip lock_In_LTR;
    public AnimationClip lock_In_RTL;
    public AnimationClip lock_Out_LTR;
    public AnimationClip lock_Out_RTL;

    public AnimationClip purpleIn_LTR;
    public AnimationClip purpleIn_RTL;
    public AnimationClip purpleStrike;
    public AnimationClip purpleOut;

    public GameObject rightCurtainClosed;
    public GameObject rightCurtainOpened;

    public GameObject showDiscardedCards;
    public GameObject hideDiscardedCards;

    public TableauController tableauController;
    private GameController gameController;
    private UndoController undoController;
    private StatsController statsController;
    private StreakController streakController;
    private MissionController missionController;
    public RewardController rewardController;
    public CardConfigsController cardConfigController;
    public ScrollingLevelController scrollLevelController;
    public LockCloudController lockCloudController;
    public LadderStageController ladderStageController;
    public ButterflyController butterflyController;
    public BirdController birdController;
    /// <summary>
    /// Sorting order for cards that are moving or newly spawned. It starts at 100 and is
    /// post-incremented at each use, so every new mover draws above all earlier ones.
    /// </summary>
    private int maxOrder = 100;

    /// <summary>
    /// Defaults with every feature enabled and starNumber -1; Start replaces them when the
    /// blackboard holds a GameSettings entry.
    /// </summary>
    private GameSettings gameSettings = new GameSettings(
        isUndoAvailable: true,
        isWildCardAvailable: true,
        isStreakAvailable: true,
        isDeckAvailable: true,
        isHudStarAvailable: true,
        isEndGameAvailable: true,
        starNumber: -1
    );

    public UnityEvent onGameStart;

    /// <summary>
    /// Maps each Card to its on-screen presenter. Built in InitializeTableau, then extended by the
    /// draw-pile, wild-card, reward and purple-card paths. Add throws if a card already has an
    /// entry, while the indexer in InitializeDrawPile overwrites.
    /// </summary>
    private Dictionary<Card, CardPresenter> cardPresenters;
    private ChunkManager chunkManager;
    private PyramidManager pyramidManager;
    /// <summary>
    /// One rope presenter per rope connection, filled by InitRopes and used to shrink or restore a
    /// rope when a connected card is discarded or undone.
    /// </summary>
    private Dictionary<LevelConfigRope.Connection, RopePresenter> ropes =
        new Dictionary<LevelConfigRope.Connection, RopePresenter>();

    private ConsumableInventoryPersistentLoader consumableInventoryPersistentLoader;
    private SoundManager soundManager;

#endregion

#region Intialization and Start
    /// <summary>
    /// Starts the match music in Awake, before any Start logic runs.
    /// </summary>
    private void Awake()
    {
        ServiceLocator.Find<SoundManager>().PlayGameMusic();
    }
    private void Start()
    {
        // Keeps the device screen from dimming during the match.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        ServiceLocator.Find<UIManager>().SetCamera(Camera.main);
        // The loader must be fetched before SaveInventory, because SaveInventory calls its Save.
        consumableInventoryPersistentLoader = ServiceLocator
            .Find<PersistentDataManager>()
            .Find<ConsumableInventoryPersistentLoader>();
        SaveInventory();

        cardConfigController = new CardConfigsController();
        // A GameSettings entry on the blackboard overrides the all-enabled defaults;
        // SetGameSettings consumes the entry later, so it applies to this match only.
        if (ServiceLocator.Find<BlackboardManager>().Has(new GameSettings()))
        {
            gameSettings = ServiceLocator
                .Find<BlackboardManager>()
                .GetItem(new GameSettings())
                .As<GameSettings>();
        }
        // Replaces any inspector-assigned config with the level chosen in LevelManager.
        levelConfig = ServiceLocator.Find<LevelManager>().CurrentLevel().config;

        chunkManager = ServiceLocator.Find<ChunkManager>();
        pyramidManager = ServiceLocator.Find<PyramidManager>();

        tableauController = new TableauController();

        // The game controller gets this presenter, the tableau controller and the dealer component
        // on this object. It is registered globally so other code can find it, and OnDestroy
        // unregisters it.
        gameController = new GameController(
            this,
            tableauController,
            GetComponent<Dealer_DeterministicAlgorithm>()
        );
        ServiceLocator.Register(gameController);

        undoController = new UndoController();
        statsController = new StatsController();

        // missionController is created only for challenge levels and stays null otherwise, which
        // is why every later use of it is guarded by isChallengeLevel.
        if (levelConfig.isChallengeLevel)
        {
            missionController = new MissionController(gameController);
            missionController.Init(levelConfig.ConvertToInGameMission());
            missionTrackingPresenter.Setup(missionController, cardConfigController);
            rewardController = new ChallengeLevelRewardController(
                statsController,
                gameController,
                gameSettings,
                hudStarBar
            );
        }
        else
        {
            rewardController = new NormalLevelRewardController(
                statsController,
                gameController,
                gameSettings,
                hudStarBar
            );
        }
        // The streak controller pushes its state to the streak HUD it is given here.
        streakController = new StreakController(gameController, streakHudPresenter);

        GetComponent<MatchRewardPresenter>().Setup(this);

        // Initialisation order: the game controller first (with a null mission controller on
        // normal levels), then the undo controller, which is handed back to the game controller,
        // and then streak, stats and reward.
        gameController.Init(levelConfig, missionController);
        undoController.Init(gameController, statsController);
        gameController.SetAndInitUndoController(undoController);
        gameController.SetRewardController(rewardController);
        streakController.Init(levelConfig.ConvertToStreakReward());
        statsController.InitDrawPileCardNumber();
        rewardController.Init(chunkManager);

        // Each optional mechanic is set up only when the level config enables it; in scrolling
        // levels the right curtain is shown open.
        if (levelConfig.isHorizontalScrollingLevel)
        {
            scrollLevelController.Init(gameController);
            rightCurtainClosed.SetActive(false);
            rightCurtainOpened.SetActive(true);
        }

        if (levelConfig.isLockCloud)
        {
            lockCloudController.Init(this, gameController);
            lockCloudController.Setup();
        }

        if (levelConfig is LevelConfigLadder)
        {
            ladderStageController.Init(gameController, this);
            ladderStageController.Setup();
        }
        // InitializeTableau must run before InitializeDrawPile because it creates a fresh
        // cardPresenters dictionary that the draw pile then adds to.
        birdController = new BirdController();
        InitializeTableau();
        InitializeDrawPile();

        // Plays the shuffle sound halfway through one card's deal clip, tied to this object's
        // lifetime.
        ServiceLocator
            .Find<UnityClock>()
            .Schedule(
                MoreCardAnimation.length / 2,
                () =>
                {
                    ServiceLocator
                        .Find<SoundManager>()
                        .PlayCardShuffle2();
                },
                this
            );

        // Total deal time. Each deck card waits i × 0.1 × clip length and then plays the clip.
        // Example: 10 deck cards with a 1 s clip give 10 × 0.1 + 1 = 2 s before StartGame.
        float executionTime =
            gameController.DeckCards().Count * (MoreCardAnimation.length * 0.1f)
            + MoreCardAnimation.length;

        // Clears any placeholder cards left under the discard pile in the scene.
        discardPile.RemoveChildren(0, -1);
        // Routes game-controller events to this presenter's animation methods; the game controller
        // calls them when the matching model change happens.
        gameController.AddOnUndoDiscardFromTableauListener(UndoDiscardFromTableau);
        gameController.SetOnWrongCardCardClickListener(WrongCardClickHint);
        gameController.AddOnDiscardFromDeckListener(DiscardFromDeck);
        gameController.AddOnUndoDiscardFromDeckListener(UndoDiscardFromDeck);
        gameController.AddOnFaceUpCardListener(FaceUpCard);
        gameController.AddOnFaceDownCardListener(FaceDownCard);
        gameController.SetOnCreateWildCardListener(CreateAndDiscardWildCard);
        gameController.AddOnWinListener(ShowWin);
        // Several listeners share one event: a tableau match scores the card, advances the streak
        // and plays a note, while a deck draw resets the score streak, the streak controller and
        // the star bar.
        gameController.AddOnDiscardFromTableauListener(
            (card, action) =>
            {
                rewardController.CalculateScoreForMatch(card);
            }
        );
        gameController.AddOnDiscardFromDeckListener(
            (_, action) =>
            {
                rewardController.ResetStreakNumber();
            }
        );
        gameController.AddOnDiscardFromTableauListener(
            (card, action) =>
            {
                streakController.OnMatch(card);
            }
        );

        soundManager = ServiceLocator.Find<SoundManager>();
        gameController.AddOnDiscardFromTableauListener(
            (card, action) =>
            {
                soundManager.PlayChromaticSound();
            }
        );

        gameController.AddOnDiscardFromDeckListener(
            (_, action) =>
            {
                streakController.ResetStreak();
            }
        );

        gameController.AddOnDiscardFromDeckListener(
            (_, action) =>
            {
                hudStarBar.OnDiscardFromDeck();
            }
        );

        // The HUD needs the stats, reward and game controllers before the price labels can be
        // filled.
        hudPresenter.Init(
            statsController,
            rewardController,
            gameController,
            gameSettings
        );
        hudPresenter.UpdateUndoLabels(GetUndoPrice());
        hudPresenter.UpdateWildCardPriceLabel(GetWildCardPrice());
        hudPresenter.UpdateMoreCardsPriceLabel(GetMoreCardsPrice());
        // Must run after the controllers exist, because it may disable undo or streak on them, and
        // it removes the blackboard settings entry.
        SetGameSettings();
        // Starts play only after the deal animation computed above has finished.
        ServiceLocator
            .Find<UnityClock>()
            .Schedule(executionTime, () => StartGame(), this);

        // Resets the static discard order, which would otherwise carry over from the previous
        // match.
        targetOrderOffset = 1;
        ServiceLocator.Find<EventManager>().Propagate(new SceneLoadingFinished(), this);
    }

    /// <summary>
    /// Shows the challenge mission popup; the tracking panel's Show method and its y position are
    /// passed in so the popup can hand off to it.
    /// </summary>
    private void OpenChallengePopup(Mission mission)
    {
        ServiceLocator
            .Find<UIManager>()
            .OpenPopup<Popup_ShowMission>()
            .Setup(
                mission,
                cardConfigController,
                missionTrackingPresenter.Show,
                missionTrackingPresenter.transform.position.y
            );
    }

    /// <summary>
    /// Applies the match's feature flags to the controllers and HUD, then consumes the blackboard
    /// entry so a later match starts from defaults unless a new entry is added.
    /// </summary>
    private void SetGameSettings()
    {
        if (!gameSettings.isUndoAvailable)
        {
            undoController.DisableExternally();
        }

        if (!gameSettings.isStreakAvailable)
        {
            streakController.DisableExternally();
        }

        hudStarBar.gameObject.SetActive(gameSettings.isHudStarAvailable);

        ServiceLocator.Find<BlackboardManager>().Consume(new GameSettings());
    }

    /// <summary>
    /// gameController.Start gets a callback for the challenge popup, the bird and butterfly setup
    /// and the loaded event. The lines after it run as soon as Start returns, which may be before
    /// that callback.
    /// </summary>
    private void StartGame()
    {
        gameController.Start(() =>
        {
            if (levelConfig.isChallengeLevel)
            {
                OpenChallengePopup(missionController.Mission());
                missionTrackingPresenter.StartTracking();
            }
            birdController.Setup(this,gameController);
            butterflyController.Setup(gameController);
            ServiceLocator
                .Find<EventManager>()
                .Propagate(new LevelFinishedLoadingGameEvent(), this);
        });
        // Clears undo history so the opening deal cannot be undone.
        undoController.ResetSequence();
        if (levelConfig.isChallengeLevel)
        {
            missionController.Start();
        }
        onGameStart.Invoke();
    }

    /// <summary>
    /// Rebuilds every tableau card visual from the model: one prefab per special card type, placed,
    /// decorated, flipped and sorted by the card's order.
    /// </summary>
    private void InitializeTableau()
    {
        tableau.RemoveChildren(0, -1);
        cardPresenters = new Dictionary<Card, CardPresenter>();
        foreach (Card card in gameController.TableauCards())
        {
            CardPresenter clone;
            // The type checks run in this order and the first match wins, so a card that is both a
            // bomb and a big card gets the bomb prefab.
            if (card is BombCard)
            {
                clone = Instantiate(
                    cardPrefabBomb,
                    tableau.transform,
                    worldPositionStays: false
                );
            }
            else if (card is BigCard)
            {
                clone = Instantiate(
                    cardPrefabBigCard,
                    tableau.transform,
                    worldPositionStays: false
                );
            }
            else if (card is LadderCard)
            {
                clone = Instantiate(
                    cardPrefabLadder,
                    tableau.transform,
                    worldPositionStays: false
                );
            }
            else if (card is BirdCard)
            {
                clone = Instantiate(
                    cardPrefabBird,
                    tableau.transform,
                    worldPositionStays: false
                );
            }
            else
            {
                clone = Instantiate(
                    cardPrefab,
                    tableau.transform,
                    worldPositionStays: false
                );
            }
            clone.Init(card);
            clone.SetImage(card.image);
            // Drops the model's z and stacks cards by order instead, so higher-order cards sit
            // nearer the camera. Example: order 5 gives z = -0.005.
            Vector3 cardPosition = card.position - Vector3.forward * card.position.z;
            cardPosition -= 0.001f * card.order * Vector3.forward;
            clone.transform.position = cardPosition;
            // Purple, bomb, bird and flower looks exclude one another, while the butterfly marker
            // is applied independently on top of any of them.
            if (card is PurpleXCard)
            {
                clone.SetPurpleImage();
            }
            else if (card is BombCard)
            {
                clone.SetBombCard();
            }
            else if (card is BirdCard)
            {
                clone.SetBirdCard();
            }
            else if (card.isFlower)
            {
                clone.SetFlowerCard();
            }
            if (card.isButterfly)
            {
                clone.SetButterflyCard();
            }
            clone.rootAnimationTransform.eulerAngles = card.rotation;
            // A card that is neither face up nor face up by default is turned 180° about Y so its
            // back shows.
            if (!card.IsFacedUp && !card.IsFacedUpByDefault)
            {
                clone.rootAnimationTransform.Rotate(Vector3.up, 180);
            }
            clone.sortingGroup.sortingLayerName = "Tableau";
            clone.sortingGroup.sortingOrder = card.order;
            cardPresenters.Add(card, clone);
        }
        // Ropes are created last because they look up presenters by card id, and those presenters
        // must already exist.
        InitRopes();
    }

    /// <summary>
    /// Only rope levels have connections. Each connection is drawn between the two cards' ring
    /// anchors with the first card's sorting, both cards are marked as rope cards, and ropes.Add
    /// throws if the same connection appears twice.
    /// </summary>
    private void InitRopes()
    {
        if (tableauController.CurrentConfig() is LevelConfigRope levelConfigRope)
        {
            List<LevelConfigRope.Connection> connections = levelConfigRope.connections;
            for (int i = 0; i < connections.Count; i++)
            {
                CardPresenter firstCard = GetCardPresenterOf(
                    tableauController.GetCardById(connections[i].firstCardId)
                );
                CardPresenter secondCard = GetCardPresenterOf(
                    tableauController.GetCardById(connections[i].secondCardId)
                );

                RopePresenter rope = Instantiate(ropePrefab, ropesParent)
                    .Setup(firstCard.ropeRing, secondCard.ropeRing)
                    .SetSortingLayerAndOrder(
                        firstCard.sortingGroup.sortingLayerName,
                        firstCard.sortingGroup.sortingOrder
                    );

                firstCard.SetRopeCard();
                secondCard.SetRopeCard();
                ropes.Add(connections[i], rope);
            }
        }
    }

    /// <summary>
    /// Plays the streak coin reward on the attached component and passes onComplete through to it.
    /// </summary>
    public void AddCoinStreakReward(Action onComplete)
    {
        GetComponent<StreakCoinReward>().Play(onComplete);
    }

    /// <summary>
    /// Rebuilds the draw pile from scratch: every deck card gets a fresh face-down presenter in the
    /// next slot, and then all of them fly in one after another.
    /// </summary>
    private void InitializeDrawPile()
    {
        drawPile.RemoveChildren(0, -1);
        IList<Card> deckCards = gameController.DeckCards();
        for (int i = 0; i < deckCards.Count; i++)
        {
            // The indexer is used instead of Add, so calling this again after more cards are added
            // replaces the deck entries rather than throwing.
            CardPresenter clone = Instantiate<CardPresenter>(cardPrefab);

            clone.Init(deckCards[i]);
            // Computed from the current last child before this clone is parented, so the slots run
            // 0, -0.15, -0.30… in x and 0.001, 0.002, 0.003… in z.
            Vector3 nextCardInDrawPilePosition = NextCardInDrawPilePosition();

            clone.transform.SetParent(drawPile, false);
            clone.transform.localPosition += nextCardInDrawPilePosition;
            // Deck cards start with their backs showing.
            clone.rootAnimationTransform.eulerAngles = Vector3.up * 180;
            clone.sortingGroup.sortingLayerName = "Draw";
            clone.sortingGroup.sortingOrder = deckCards[i].order;
            cardPresenters[deckCards[i]] = clone;
        }

        for (int i = 0; i < deckCards.Count; i++)
        {
            CardPresenter presenter = cardPresenters[deckCards[i]];
            Vector3 initialLocalPosition = presenter.transform.localPosition;
            presenter.animationPlayer.PlayClip(
                MoreCardAnimation,
                MoreCardAnimation.name
            );
            // From() makes the card travel from the offset point into its slot. The offset point
            // works out to (x + 0.5, -5, 0): initial − (−0.5, y + 5, z). Each card is delayed by i
            // × 0.1 of the clip length.
            presenter.transform
                .DOLocalMove(
                    initialLocalPosition
                        - new Vector3(-0.5f, initialLocalPosition.y + 5F, initialLocalPosition.z),
                    MoreCardAnimation.length,
                    false
                )
                .From()
                .SetDelay(i * MoreCardAnimation.length * 0.1f);
        }
    }

    /// <summary>
    /// Does nothing unless the undo controller has a step to undo. It spends an undo item if one is
    /// held, otherwise the coin price, and otherwise opens the shop and logs an in-game message.
    /// </summary>
    public void Undo()
    {
        if (undoController.IsUndoAvailable())
        {
            int undoPrice = Mathf.FloorToInt(GetUndoPrice());
            if (
                ServiceLocator
                    .Find<ConsumableInventory>()
                    .GetStockNumber(new ConsumableUndo())
                > 0
            )
            {
                ServiceLocator
                    .Find<ConsumableInventory>()
                    .Consume(new ConsumableUndo(), 1);
                // Paying with an item passes false, so the paid-use counter that drives later
                // prices is not bumped.
                DoUndo(false);
                ServiceLocator
                    .Find<EventManager>()
                    .Propagate(
                        new PowerUpEvent(
                            tableauController.TableauCardCount(),
                            Analytics.Item.Type.Inventory.Value.ToString(),
                            analyticsStatController.undo,
                            Analytics.Item.Name.UndoMove.Value.ToString(),
                            tableauController.TableauCardCount(),
                            0
                        ),
                        this
                    );
            }
            else if (
                ServiceLocator
                    .Find<ConsumableInventory>()
                    .Has(new ConsumableCoin(), undoPrice)
            )
            {
                ServiceLocator
                    .Find<ConsumableInventory>()
                    .Consume(new ConsumableCoin(), undoPrice);
                DoUndo(true);
                ServiceLocator
                    .Find<EventManager>()
                    .Propagate(
                        new PowerUpEvent(
                            tableauController.TableauCardCount(),
                            Analytics.Item.Type.InGamePurchase.Value.ToString(),
                            analyticsStatController.undo,
                            Analytics.Item.Name.UndoMove.Value.ToString(),
                            tableauController.TableauCardCount(),
                            undoPrice
                        ),
                        this
                    );
            }
            else
            {
                ServiceLocator
                    .Find<UIManager>()
                    .OpenPopup<Popup_Shop>()
                    .Setup(
                        ServiceLocator.Find<ShopManager>().GetSortedShopItems(),
                        (item, purchaseToken) =>
                            item.Apply(1, "match", "on_demand", purchaseToken),
                        (item, message) => item.Failed(1, "match", "on_demand"),
                        "match",
                        "undo"
                    );
                ServiceLocator
                    .Find<InGameMessageLogger>()
                    .Log("سکه کافی ندارید.");
                // Same capped usage factor as in GetUndoPrice, reported with the failed purchase.
                int undoFactor = System.Math.Min(
                    statsController.totalUsedUndo.Value(),
                    chunkCapNumber
                );
                ServiceLocator
                    .Find<EventManager>()
                    .Propagate(
                        new InventoryFailedEvent(
                            "power_up",
                            undoFactor,
                            "undo_move",
                            undoPrice
                        ),
                        this
                    );
            }
        }
    }

    /// <summary>
    /// Runs the undo, then refreshes coins, undo button state and price label, raises the tutorial
    /// and undo events, rewinds butterflies and saves the inventory.
    /// </summary>
    private void DoUndo(bool increaseUsed)
    {
        undoController.Undo(increaseUsed);
        hudPresenter.UpdateCoin();
        hudPresenter.SetUndoActiveness(undoController.IsUndoAvailable());
        hudPresenter.UpdateUndoLabels(GetUndoPrice());
        ServiceLocator.Find<EventManager>().Propagate(new TutorialStep("Undo", 0), this);
        ServiceLocator.Find<EventManager>().Propagate(new UndoUsed(), this);
        this.analyticsStatController.undo++;
        this.butterflyController.UndoButterfly();
        SaveInventory();
    }

    /// <summary>
    /// Normal levels: floor(chunk undoPrice × (factor + 1) / 2), where factor = min(total used
    /// undos, cap). Example: price 20, 3 used, cap 5 gives 20 × 4 / 2 = 40; 9 used with cap 5 gives
    /// 60. Challenge levels use pyramid base × row modifier × factor instead, which is 0 while
    /// factor is 0.
    /// </summary>
    private int GetUndoPrice()
    {
        int undoFactor = System.Math.Min(
            statsController.totalUsedUndo.Value(),
            chunkCapNumber
        );
        int finalUndoPrice = Mathf.FloorToInt(
            chunkManager.CurrentChunk().config.undoPrice * (undoFactor + 1f) / 2.0f
        );
        if (levelConfig.isChallengeLevel)
        {
            finalUndoPrice = Mathf.FloorToInt(
                pyramidManager.CurrentPyramid().config.undoBasePrice
                    * pyramidManager.GetRowModifierOfLevel(levelConfig.id)
                    * undoFactor
            );
        }

        return finalUndoPrice;
    }

    /// <summary>
    /// Spends a wild-card item first, then the coin price, and otherwise opens the shop. The click
    /// sound and the tutorial step fire in every case.
    /// </summary>
    public void WildCard()
    {
        int wildCardPrice = Mathf.FloorToInt(GetWildCardPrice());
        if (
            ServiceLocator
                .Find<ConsumableInventory>()
                .GetStockNumber(new ConsumableWildCard())
            > 0
        )
        {
            ServiceLocator
                .Find<ConsumableInventory>()
                .Consume(new ConsumableWildCard(), 1);
            DoWildCard(false);
            ServiceLocator
                .Find<EventManager>()
                .Propagate(
                    new PowerUpEvent(
                        tableauController.TableauCardCount(),
                        Analytics.Item.Type.Inventory.Value.ToString(),
                        analyticsStatController.wildCard,
                        Analytics.Item.Name.WildCard.Value.ToString(),
                        tableauController.TableauCardCount(),
                        0
                    ),
                    this
                );
        }
        else if (
            ServiceLocator
                .Find<ConsumableInventory>()
                .Has(new ConsumableCoin(), wildCardPrice)
        )
        {
            ServiceLocator
                .Find<ConsumableInventory>()
                .Consume(new ConsumableCoin(), wildCardPrice);
            DoWildCard(true);
            ServiceLocator
                .Find<EventManager>()
                .Propagate(
                    new PowerUpEvent(
                        tableauController.TableauCardCount(),
                        Analytics.Item.Type.InGamePurchase.Value.ToString(),
                        analyticsStatController.wildCard,
                        Analytics.Item.Name.WildCard.Value.ToString(),
                        tableauController.TableauCardCount(),
                        wildCardPrice
                    ),
                    this
                );
        }
        else
        {
            ServiceLocator
                .Find<UIManager>()
                .OpenPopup<Popup_Shop>()
                .Setup(
                    ServiceLocator.Find<ShopManager>().GetSortedShopItems(),
                    (item, purchaseToken) =>
                        item.Apply(1, "match", "on_demand", purchaseToken),
                    (item, message) => item.Failed(1, "match", "on_demand"),
                    "match",
                    "wild_card"
                );
            ServiceLocator
                .Find<InGameMessageLogger>()
                .Log("سکه کافی ندارید.");
            // The failure event reports -1 where the other power-ups report their usage factor.
            ServiceLocator
                .Find<EventManager>()
                .Propagate(
                    new InventoryFailedEvent("power_up", -1, "baba_card", wildCardPrice),
                    this
                );
        }
        ServiceLocator.Find<SoundManager>().PlayGeneralClick();
        ServiceLocator
            .Find<EventManager>()
            .Propagate(new TutorialStep("WildCard", 0), this);
    }

    /// <summary>
    /// Creating the wild card fires the create listener, which animates it onto the discard pile.
    /// Undo history is then cleared, and streak, star bar, mission and butterfly undo state are
    /// reset along with it.
    /// </summary>
    private void DoWildCard(bool increaseUsed)
    {
        gameController.CreateWildCard();
        hudPresenter.UpdateCoin();
        hudPresenter.UpdateWildCardPriceLabel(GetWildCardPrice());
        if (increaseUsed)
        {
            statsController.IncreaseUsedWildCard();
        }
        undoController.ResetSequence();
        hudPresenter.SetUndoActiveness(undoController.IsUndoAvailable());
        streakController.ResetUndo();
        hudStarBar.ResetUndo();
        if (levelConfig.isChallengeLevel)
        {
            missionController.ResetUndo();
        }
        if (levelConfig.isButterflyLevel)
        {
            butterflyController.ResetUndo();
        }
        this.analyticsStatController.wildCard++;
        SaveInventory();
    }

    /// <summary>
    /// Writes the consumable inventory and flushes PlayerPrefs so a spent or earned item survives a
    /// crash.
    /// </summary>
    private void SaveInventory()
    {
        consumableInventoryPersistentLoader.Save();
        PlayerPrefs.Save();
    }

    private int GetWildCardPrice()
    {
        System.Math.Min(
            statsController.totalUsedWildCard.Value(),
            chunkCapNumber
        );
        // The wild-card price does not grow with use. Challenge levels override it with
        // floor(pyramid base × row modifier).
        int baseWildCardPrice = chunkManager.CurrentChunk().config.wildCardPrice;
        if (levelConfig.isChallengeLevel)
        {
            baseWildCardPrice = Mathf.FloorToInt(
                pyramidManager.CurrentPyramid().config.wildCardBasePrice
                    * pyramidManager.GetRowModifierOfLevel(levelConfig.id)
            );
        }
        return baseWildCardPrice;
    }

    /// <summary>
    /// On a challenge level a cleared board without the mission counts as a loss and goes through
    /// EndGame. Otherwise the remaining deck cards are cashed in one by one and the win popup
    /// follows.
    /// </summary>
    private void ShowWin()
    {
        if (levelConfig.isChallengeLevel && !missionController.IsSatisfiedNow())
        {
            EndGame();
            return;
        }

        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(2);

        IList<Card> deckCards = gameController.DeckCards();
        for (int index = 0; index < deckCards.Count; index++)
        {
            // Copies the loop index so each callback keeps its own card index.
            var cardIndex = index;
            CardPresenter presenter = GetCardPresenterOf(deckCards[cardIndex]);
            // Times are absolute in the sequence. For index 2: the lift starts at 0.5 s, the
            // reward fires at 0.7 s and the shrink starts at 0.9 s for 0.18 s; the appended
            // destroy runs after everything else.
            sequence
                .Insert(
                    cardIndex * 0.3f - 0.1f,
                    presenter.transform.DOLocalMoveY(1, 0.3f, false)
                )
                .InsertCallback(
                    (cardIndex + 1) * 0.3f - 0.2f,
                    () =>
                    {
                        ShowRewardForDeckCard(deckCards[cardIndex], cardIndex);
                    }
                )
                .Insert(
                    (cardIndex + 1) * 0.3f,
                    presenter.transform.DOScale(0f, 0.18f)
                )
                .AppendCallback(() =>
                {
                    Destroy(presenter.gameObject);
                });
        }

        ServiceLocator.Find<PersistentDataManager>().Save();

        // Waits count × 0.3 + 0.18 s, roughly until the last card shrinks; 4 deck cards give 1.38
        // s. Then it opens the challenge or normal win popup and plays the win sound.
        ServiceLocator
            .Find<UnityClock>()
            .Schedule(
                deckCards.Count * 0.3f + 0.18f,
                () =>
                {
                    if (levelConfig.isChallengeLevel)
                    {
                        ServiceLocator
                            .Find<UIManager>()
                            .OpenPopup<Popup_ChallengeWin>()
                            .Init(this, rewardController)
                            .Setup(statsController);
                    }
                    else
                    {
                        ServiceLocator
                            .Find<UIManager>()
                            .OpenPopup<Popup_Win>()
                            .Init(this, rewardController)
                            .Setup(statsController);
                    }
                    ServiceLocator.Find<SoundManager>().PlayWinSound();
                },
                this
            );
        hudPresenter.EndGame();
        SaveInventory();
    }

    /// <summary>
    /// Raises a reward event for the deck card at the given index; the third argument is always 0
    /// here.
    /// </summary>
    private void ShowRewardForDeckCard(Card card, int index)
    {
        ServiceLocator
            .Find<EventManager>()
            .Propagate(new DeckCardRewardEvent(card, index, 0), this);
    }

    /// <summary>
    /// Same payment order as undo: item stock, then coins, then shop. Here the click sound plays
    /// only on the failure branch.
    /// </summary>
    public void MoreCards()
    {
        int moreCardPrice = Mathf.FloorToInt(GetMoreCardsPrice());
        if (ServiceLocator.Find<ConsumableInventory>().GetStockNumber(new ConsumableMoreCards()) > 0)
        {
            ServiceLocator.Find<ConsumableInventory>().Consume(new ConsumableMoreCards(), 1);
            DoMoreCard(false);
            ServiceLocator.Find<EventManager>().Propagate(new PowerUpEvent(tableauController.TableauCardCount(), Analytics.Item.Type.Inventory.Value.ToString(), analyticsStatController.moreCard, Analytics.Item.Name.MoreCard.Value.ToString(), tableauController.TableauCardCount(), 0), this);
        }
        else if (ServiceLocator.Find<ConsumableInventory>().Has(new ConsumableCoin(),moreCardPrice) )
        {
            ServiceLocator.Find<ConsumableInventory>().Consume(new ConsumableCoin(),moreCardPrice);
            DoMoreCard(true);
            ServiceLocator.Find<EventManager>().Propagate(new PowerUpEvent(tableauController.TableauCardCount(),Analytics.Item.Type.InGamePurchase.Value.ToString(),analyticsStatController.moreCard,Analytics.Item.Name.MoreCard.Value.ToString(),tableauController.TableauCardCount(),moreCardPrice), this);
        }
        else
        {
            ServiceLocator.Find<UIManager>().OpenPopup<Popup_Shop>().Setup(ServiceLocator.Find<ShopManager>().GetSortedShopItems(), (item, purchaseToken) => item.Apply(1, "match", "on_demand", purchaseToken), (item, message) => item.Failed(1, "match", "on_demand"), "match", "on_demand");
            ServiceLocator.Find<InGameMessageLogger>().Log("سکه کافی ندارید.");
            int moreCardFactor=System.Math.Min(statsController.totalUsedMoreCard.Value(), chunkCapNumber);
            ServiceLocator.Find<EventManager>().Propagate( new InventoryFailedEvent("power_up",moreCardFactor, "more_cards", moreCardPrice), this);

            ServiceLocator.Find<SoundManager>().PlayGeneralClick();
        }
    }

    /// <summary>
    /// Adds five cards to the model and the stats, then rebuilds the whole draw pile, so every deck
    /// card, old and new, replays the deal-in animation.
    /// </summary>
    private void DoMoreCard(bool increaseUsed)
    {
        gameController.AddMoreCardsToDeck(5);
        statsController.IncreaseDrawPileCardNumber(5);
        InitializeDrawPile();
        if (increaseUsed)
        {
            statsController.IncreaseUsedExtraCard();
        }
        hudPresenter.UpdateCoin();
        hudPresenter.UpdateMoreCardsPriceLabel(GetMoreCardsPrice());
        this.analyticsStatController.moreCard++;
        ServiceLocator.Find<SoundManager>().PlayMoreCardShuffle();
        SaveInventory();
    }

    /// <summary>
    /// Same shape as the normal undo price. Example: moreCardPrice 30 with one paid use gives 30 ×
    /// 2 / 2 = 30, and two uses give 45. Challenge levels use pyramid price × row modifier ×
    /// factor.
    /// </summary>
    private int GetMoreCardsPrice()
    {
        int moreCardFactor = System.Math.Min(
            statsController.totalUsedMoreCard.Value(),
            chunkCapNumber
        );
        int finalMoreCardsPrice = Mathf.FloorToInt(
            chunkManager.CurrentChunk().config.moreCardPrice * (moreCardFactor + 1f) / 2.0f
        );
        if (levelConfig.isChallengeLevel)
        {
            finalMoreCardsPrice = Mathf.FloorToInt(
                pyramidManager.CurrentPyramid().config.moreCardPrice
                    * pyramidManager.GetRowModifierOfLevel(levelConfig.id)
                    * moreCardFactor
            );
        }
        return finalMoreCardsPrice;
    }

    /// <summary>
    /// Settles a lost or abandoned match: it classifies the result, pays the reward coins (doubled
    /// by a double-credit item if one is held), reports and saves, and opens the matching lose
    /// popup.
    /// </summary>
    public void EndGame()
    {
        bool isTableauAlmostCleared = false;
        bool isMissionSatisfied = false;
        int resultType = 0;

        // Challenge result codes: neither mission nor board done gives 2; board cleared without
        // the mission gives 0; both done gives 1; mission done without the board keeps the default
        // 0. Normal levels always report 1.
        if (levelConfig.isChallengeLevel)
        {
            isMissionSatisfied = missionController.IsSatisfiedNow();
            isTableauAlmostCleared = tableauController.IsTableauCleared();
            if (!isMissionSatisfied && !isTableauAlmostCleared)
            {
                resultType = 2;
            }
            else if (!isMissionSatisfied)
            {
                resultType = 0;
            }
            else if (isTableauAlmostCleared)
            {
                resultType = 1;
            }
        }
        else
        {
            resultType = 1;
        }

        rewardController.CalculateRewardAmount(
            false,
            isTableauAlmostCleared,
            isMissionSatisfied
        );
        // Rounded up, then doubled if a double-credit item is held, and that item is used up.
        // Example: 37.2 becomes 38, and 76 with double credit.
        int coinActual = Mathf.CeilToInt(rewardController.ActualRewardAmount());
        if (
            ServiceLocator
                .Find<ConsumableInventory>()
                .Has(new ConsumableDoubleCredit(), 1)
        )
        {
            coinActual *= 2;
            ServiceLocator
                .Find<ConsumableInventory>()
                .Consume(new ConsumableDoubleCredit(), 1);
        }
        ServiceLocator
            .Find<ConsumableInventory>()
            .Add(new ConsumableCoin(), coinActual);

        // A fresh match id generated only to tag this result event.
        string matchID = MathExtra.UniqueNumberString();
        ServiceLocator
            .Find<EventManager>()
            .Propagate(
                new ResultLoseEvent(matchID, resultType, coinActual),
                this
            );
        ServiceLocator
            .Find<EventManager>()
            .Propagate(new LevelFinishGameEvent(false), this);

        ServiceLocator.Find<PersistentDataManager>().Save();
        if (levelConfig.isChallengeLevel)
        {
            ServiceLocator
                .Find<UIManager>()
                .OpenPopup<Popup_ChallengeLose>()
                .Init(this, rewardController, levelConfig.ConvertToInGameMission())
                .Setup(isTableauAlmostCleared, isMissionSatisfied);

            ServiceLocator.Find<SoundManager>().PlayGeneralClick();
        }
        else
        {
            ServiceLocator
                .Find<UIManager>()
                .OpenPopup<Popup_Lose>()
                .Init(this, rewardController)
                .Setup();

            ServiceLocator.Find<SoundManager>().PlayGeneralClick();
        }
        hudPresenter.EndGame();
        SaveInventory();
    }

    /// <summary>
    /// Spawns a wild card at its source point, flies it in an arc over to the discard pile, then
    /// settles it on top of the discard stack and calls onComplete.
    /// </summary>
    private void CreateAndDiscardWildCard(Card card, Action onComplete)
    {
        CardPresenter clone = Instantiate(
            cardPrefab,
            wildCardSourceLocation.position,
            wildCardSourceLocation.rotation,
            discardPile
        );

        clone.Init(card);
        clone.SetWildCardImage();
        clone.sortingGroup.sortingLayerName = "UI";
        // Add throws if this card already has a presenter.
        cardPresenters.Add(card, clone);

        clone.animationPlayer.PlayClip(WildCardCreation, WildCardCreation.name);

        clone.sortingGroup.sortingOrder = maxOrder++;

        var cloneTransform = clone.transform;

        Vector3 firstPosition = cloneTransform.position;
        Vector3 fourthPosition = firstPosition;

        // Cubic Bezier points: a peak 5 units above the start, midway in x toward the discard
        // pile, then down to the pile's x at the start height, with the repeated start and end
        // points bending the curve.
        var x = (discardPile.position.x + cloneTransform.position.x) / 2;
        Vector3 secondPosition = new(x, firstPosition.y + 5, firstPosition.z);
        Vector3 thirdPosition = new(
            firstPosition.x,
            secondPosition.y,
            firstPosition.z
        );
        Vector3 fifthPosition = new(
            discardPile.position.x,
            firstPosition.y,
            firstPosition.z
        );
        Vector3 sixthPosition = new(
            fifthPosition.x,
            secondPosition.y,
            firstPosition.z
        );
        Vector3 lastPosition = fifthPosition;

        var path = new[]
        {
            secondPosition,
            fourthPosition,
            thirdPosition,
            fifthPosition,
            sixthPosition,
            lastPosition
        };

        var pathTween = cloneTransform
            .DOPath(path, WildCardCreation.length, PathType.CubicBezier)
            .SetEase(Ease.Linear);
        // ForceInit builds the path now so its length is known. That length over the clip time is
        // reused as the units-per-second speed of the final speed-based move, so the last leg
        // keeps pace.
        pathTween.ForceInit();
        float pathLength = pathTween.PathLength();
        float speed = pathLength / WildCardCreation.length;
        pathTween.OnComplete(
            () =>
            {
                // The small negative z per landing puts each new discard slightly in front of the
                // previous one.
                cloneTransform
                    .DOMove(
                        discardPile.position + targetOrderOffset * -0.0001f * Vector3.forward,
                        speed
                    )
                    .SetSpeedBased()
                    .SetEase(Ease.OutQuart)
                    .OnComplete(() =>
                    {
                        clone.sortingGroup.sortingLayerName = "Discard";
                        clone.sortingGroup.sortingOrder = targetOrderOffset;
                        targetOrderOffset++;
                        onComplete();
                    });
            }
        );
    }

    /// <summary>
    /// On lock-cloud levels a card that opens a lock flies into the lock first; every other discard
    /// takes the normal route.
    /// </summary>
    public void DiscardFromTableau(Card card, Action onComplete)
    {
        if (levelConfig.isLockCloud)
        {
            LockItemIcon lockItemIcon = lockCloudController.FindLockThatOpensBy(card);
            if (lockItemIcon != null)
            {
                PlayCardAnimationForOpeningLock(card, lockItemIcon, onComplete);
                return;
            }
        }

        PlayCardAnimationForDiscardFromTableau(card, onComplete);
    }

    /// <summary>
    /// Moves a matched tableau card onto the discard pile with a two-clip animation whose direction
    /// depends on which side of the pile it starts on. The undo button is locked until the tween
    /// controller reports completion.
    /// </summary>
    private void PlayCardAnimationForDiscardFromTableau(Card card, Action onComplete)
    {
        undoButton.interactable = false;
        CardPresenter presenter = cardPresenters[card];
        presenter.DisableSpecialCards();
        presenter.transform.SetParent(discardPile);
        presenter.sortingGroup.sortingLayerName = "CardMoving";
        presenter.sortingGroup.sortingOrder = maxOrder++;

        // A ladder card also leaves a separate ladder sprite. The sprite waits 0.5 s, moves over
        // 0.577 s to just right of the ladder destination, then notifies the ladder stage
        // controller and is destroyed.
        if (card is LadderCard ladderCard)
        {
            GameObject ladderGameObject = new GameObject("Ladder");
            ladderGameObject.AddComponent<SpriteRenderer>().sprite = presenter.ladderSprite;
            ladderGameObject.transform.SetParent(
                tableau,
                presenter.transform.position,
                new Vector3(1, 1, 1)
            );

            ladderGameObject.transform
                .DOMove(
                    ladderDestination.transform.position
                        + 0.01f * new Vector3(1, 0, 0),
                    0.577f
                )
                .SetDelay(0.5f)
                .OnComplete(() =>
                {
                    ladderStageController.DiscardLadderCard(ladderCard, () => { });
                    Destroy(ladderGameObject);
                });
        }

        // The chosen clip pair's combined length sets the duration of the tween, so the move and
        // the clips end together.
        float animationLength;
        if (IsPositionLeftOf(presenter.transform.position, discardPile.transform.position))
        {
            presenter.animationPlayer.PlayClip(MatchCard_LTR_1, MatchCard_LTR_1.name);
            presenter.animationPlayer.PlayClipQueued(
                MatchCard_LTR_2,
                MatchCard_LTR_2.name
            );
            animationLength = MatchCard_LTR_1.length + MatchCard_LTR_2.length;
        }
        else
        {
            presenter.animationPlayer.PlayClip(MatchCard_RTL_1, MatchCard_LTR_1.name);
            presenter.animationPlayer.PlayClipQueued(
                MatchCard_RTL_2,
                MatchCard_LTR_2.name
            );
            animationLength = MatchCard_RTL_1.length + MatchCard_RTL_2.length;
        }

        presenter.tweenAnimationController.DiscardFromTableau(
            discardPile,
            animationLength,
            () =>
            {
                undoButton.interactable = true;
                hudPresenter.SetUndoActiveness(undoController.IsUndoAvailable());
                onComplete();
            }
        );
    }

    /// <summary>
    /// Copies the card's flower, moves the copy to the linked bird card in 0.3 s, lets the bird
    /// count it and destroys the copy. Undo is blocked until it lands.
    /// </summary>
    public void ShowCollectingFlowerAnimation(CardPresenter presenter, Action onComplete)
    {
        undoButton.interactable = false;

        GameObject flowerGameObject = presenter.flower.Clone(tableau, true).gameObject;
        SortingGroup sortingGroup = flowerGameObject.AddComponent<SortingGroup>();
        sortingGroup.sortingLayerName = "CardMoving";
        sortingGroup.sortingOrder = maxOrder++;
        flowerGameObject.SetActive(true);

        // Looked up by id, so this returns null when no presenter matches
        // presenter.card.birdCardId.
        CardPresenter birdCardPresenter = GetCardPresenterOf(presenter.card.birdCardId);

        Vector3 flowerDestination = birdCardPresenter.birdCardIcon.flowerDestination.position;
        flowerGameObject.transform
            .DOMove(flowerDestination, 0.3f)
            .OnComplete(() =>
            {
                birdCardPresenter.birdCardIcon.CollectFlower();
                Destroy(flowerGameObject);

                undoButton.interactable = true;
                hudPresenter.SetUndoActiveness(undoController.IsUndoAvailable());
                onComplete();
            });
    }

    /// <summary>
    /// After the bird's fly-out finishes, the presenter is removed from the dictionary and
    /// destroyed, and undo is re-enabled.
    /// </summary>
    public void ShowBirdFlyingOutAnimation(CardPresenter presenter)
    {
        undoButton.interactable = false;

        presenter.birdCardIcon.FlyOut(() =>
        {
            cardPresenters.Remove(presenter.card);
            Destroy(presenter.gameObject);

            undoButton.interactable = true;
            hudPresenter.SetUndoActiveness(undoController.IsUndoAvailable());
        });
    }

    /// <summary>
    /// Recreates a flown-out bird card's presenter with the same placement rules as
    /// InitializeTableau and registers it again so later lookups find it.
    /// </summary>
    public void UndoFlyOutBirdCard(BirdCard card, Action onComplete)
    {
        CardPresenter clone = Instantiate(
            cardPrefabBird,
            tableau.transform,
            worldPositionStays: false
        );
        clone.Init(card);
        Vector3 cardPosition = card.position - Vector3.forward * card.position.z;
        cardPosition -= 0.001f * card.order * Vector3.forward;
        clone.transform.position = cardPosition;
        clone.SetBirdCard();
        clone.rootAnimationTransform.eulerAngles = card.rotation;
        clone.sortingGroup.sortingLayerName = "Tableau";
        clone.sortingGroup.sortingOrder = card.order;

        clone.transform.DOScale(1, 0.2f).From().OnComplete(() => onComplete());

        cardPresenters.Add(card, clone);
    }

    /// <summary>
    /// Sends a discarded card into its lock and then on to the discard pile. The hit callback plays
    /// the explosion sound from inside the in-clip, and lockItem.ExecuteCallBack runs between the
    /// two moves.
    /// </summary>
    private void PlayCardAnimationForOpeningLock(Card card, LockItemIcon lockItem, Action onComplete)
    {
        undoButton.interactable = false;
        CardPresenter presenter = cardPresenters[card];
        presenter.DisableSpecialCards();
        presenter.transform.SetParent(discardPile);
        presenter.sortingGroup.sortingLayerName = "CardMoving";
        presenter.sortingGroup.sortingOrder = maxOrder++;

        Action onHitCallBack = ServiceLocator.Find<SoundManager>().PlayLockExplosionSound;
        ServiceLocator.Find<SoundManager>().PlayCardWooshToLockSound();

        float part1AnimationLength;
        float part2AnimationLength;

        if (IsPositionLeftOf(presenter.transform.position, lockItem.transform.position))
        {
            presenter.animationPlayer.PlayClip(lock_In_LTR, lock_In_LTR.name, onHitCallBack);
            presenter.animationPlayer.PlayClipQueued(
                lock_Out_LTR,
                lock_Out_LTR.name
            );
            part1AnimationLength = lock_In_LTR.length;
            part2AnimationLength = lock_Out_LTR.length;
        }
        else
        {
            presenter.animationPlayer.PlayClip(
                lock_In_RTL,
                lock_In_RTL.name,
                onHitCallBack
            );
            presenter.animationPlayer.PlayClipQueued(
                lock_Out_RTL,
                lock_Out_RTL.name
            );
            part1AnimationLength = lock_In_RTL.length;
            part2AnimationLength = lock_Out_RTL.length;
        }

        // Part 1 moves the card to the lock; part 2 moves it to the pile while it rotates back to
        // zero, starting at the same moment.
        Sequence fallSequence = DOTween.Sequence();
        fallSequence
            .Append(
                presenter.transform.DOMove(
                    lockItem.transform.position,
                    part1AnimationLength
                )
            )
            .AppendCallback(lockItem.ExecuteCallBack)
            .Append(
                presenter.transform.DOMove(
                    discardPile.transform.position,
                    part2AnimationLength
                )
            )
            .Insert(
                part1AnimationLength,
                presenter.transform.DORotate(Vector3.zero, part2AnimationLength)
            );

        // Once it lands, the card joins the discard layer at the next targetOrderOffset.
        fallSequence.OnComplete(() =>
        {
            presenter.sortingGroup.sortingLayerName = "Discard";
            presenter.sortingGroup.sortingOrder = targetOrderOffset;
            targetOrderOffset++;
            undoButton.interactable = true;
            onComplete();
        });

        hudPresenter.SetUndoActiveness(undoController.IsUndoAvailable());
    }


    /// <summary>
    /// The connected card starts only after the first card's animation completes.
    /// onCompleteFirstCard runs in between, and the second card also checks for a lock it opens.
    /// </summary>
    public void DiscardFromTableauForConnectedCards(Card card, Card connectedCard,
        Action onCompleteFirstCard, Action onComplete)
    {
        DiscardFromTableau(
            card,
            () =>
            {
                onCompleteFirstCard();
                if (levelConfig.isLockCloud)
                {
                    LockItemIcon lockItemIcon =
                        lockCloudController.FindLockThatOpensBy(connectedCard);
                    if (lockItemIcon != null)
                    {
                        PlayCardAnimationForOpeningLock(
                            connectedCard,
                            lockItemIcon,
                            onComplete
                        );
                        return;
                    }
                }
                PlayCardAnimationForDiscardConnectedCardFromTableau(
                    connectedCard,
                    onComplete
                );
            }
        );
    }

    /// <summary>
    /// Discards the second card of a rope pair with a fixed 0.5 s tween while the rope shrinks over
    /// the same 0.5 s.
    /// </summary>
    private void PlayCardAnimationForDiscardConnectedCardFromTableau(
        Card card,
        Action onComplete
    )
    {
        undoButton.interactable = false;
        CardPresenter presenter = cardPresenters[card];
        presenter.DisableSpecialCards();
        presenter.transform.SetParent(discardPile);
        presenter.sortingGroup.sortingLayerName = "CardMoving";
        presenter.sortingGroup.sortingOrder = maxOrder++;

        GameObject ladderGameObject = null;
        if (card is LadderCard ladderCard)
        {
            ladderGameObject = new GameObject("Ladder");
            ladderGameObject.AddComponent<SpriteRenderer>().sprite = presenter.ladderSprite;
            ladderGameObject.transform.SetParent(
                tableau,
                presenter.transform.position,
                new Vector3(1, 1, 1)
            );

            ladderGameObject.transform
                .DOMove(
                    ladderDestination.transform.position
                        + 0.01f * new Vector3(1, 0, 0),
                    0.577f
                )
                .SetDelay(0.5f)
                .OnComplete(() =>
                {
                    ladderStageController.DiscardLadderCard(ladderCard, () => { });
                    Destroy(ladderGameObject);
                });
        }

        var animationLength = 0.5f;

        // First throws if the card belongs to no rope connection, so this method expects a roped
        // card.
        var connection = ropes.Keys.First(x => x.firstCardId == card.id || x.secondCardId == card.id);
        ropes[connection].ShrinkRope(0.5f);

        presenter.tweenAnimationController.DiscardConnectedCardFromTableau(
            discardPile,
            animationLength,
            () =>
            {
                undoButton.interactable = true;
                hudPresenter.SetUndoActiveness(undoController.IsUndoAvailable());
                onComplete();
            }
        );
    }

    /// <summary>
    /// Reverses a tableau discard: streak and mission streak roll back, and the card flies back to
    /// its stored position and rotation over 0.5 s with its stacking depth restored.
    /// </summary>
    private void UndoDiscardFromTableau(Card card)
    {
        streakController.UndoStreak();
        if (levelConfig.isChallengeLevel)
        {
            missionController.UndoMissionStreak();
        }

        undoButton.interactable = false;
        var presenter = cardPresenters[card];
        presenter.EnableSpecialCards();
        presenter.transform.SetParent(tableau);
        var duration = 500 / 1000f;
        presenter.rootAnimationTransform.DOLocalRotate(card.rotation, duration);
        // The stored position minus 0.001 × order gives the same depth the card had when dealt.
        presenter.transform
            .DOLocalMove(
                card.position - 0.001f * card.order * Vector3.forward,
                duration
            )
            .OnComplete(() =>
            {
                presenter.sortingGroup.sortingLayerName = "Tableau";
                presenter.sortingGroup.sortingOrder = card.order;
                undoButton.interactable = true;
            });

        // Big cards get their scale restored to 1, and ladder cards restore their ladder stage.
        if (card is BigCard)
        {
            presenter.transform.DOScale(new Vector3(1, 1, 1), duration);
        }
        else if (card is LadderCard ladderCard)
        {
            ladderStageController.UndoDiscardLadderCard(ladderCard, () => { });
        }
        if (levelConfig.isHorizontalScrollingLevel)
        {
            scrollLevelController.Undo(card);
        }

        // FirstOrDefault yields null when the card has no rope, in which case nothing further
        // happens.
        var connection = ropes.Keys.FirstOrDefault(x =>
            x.firstCardId == card.id ||
            x.secondCardId == card.id);
        if (connection == null)
        {
            return;
        }

        ropes[connection].SetToDefaultLength();
    }

    /// <summary>
    /// Blocks undo and shakes the clicked card; onComplete is passed through to the shake.
    /// </summary>
    private void WrongCardClickHint(Card card, Action onComplete)
    {
        undoButton.interactable = false;
        cardPresenters[card].Shake(onComplete);
    }

    /// <summary>
    /// Flips the top deck card onto the discard pile and shifts the remaining deck one slot right
    /// to close the gap. The undo button is re-enabled by appending to onComplete.
    /// </summary>
    public void DiscardFromDeck(Card card, Action onComplete)
    {
        undoButton.interactable = false;
        onComplete += () =>
        {
            undoButton.interactable = true;
        };

        CardPresenter presenter = cardPresenters[card];
        presenter.transform.SetParent(discardPile);
        // Wild cards keep the wild image set when they were spawned; every other card shows its
        // face now.
        if (card is not global::WildCard)
            presenter.SetImage(card.image);

        presenter.animationPlayer.PlayClip(discardFromDeckClip, "1");
        presenter.sortingGroup.sortingOrder = maxOrder++;

        presenter.tweenAnimationController.DiscardFromDeck(
            discardFromDeckClip.length,
            onComplete
        );
        MoveDeckToRight();
        statsController.IncreaseUsedDrawPileCard();
        hudPresenter.SetUndoActiveness(undoController.IsUndoAvailable());
    }

    /// <summary>
    /// Returns the last drawn card to the front of the draw pile in 0.3 s, slides the deck back
    /// left and decrements the used-draw count.
    /// </summary>
    private void UndoDiscardFromDeck(Card card)
    {
        streakController.UndoStreak();
        if (levelConfig.isChallengeLevel)
        {
            missionController.UndoMissionStreak();
        }
        undoButton.interactable = false;
        CardPresenter presenter = cardPresenters[card];
        Vector3 nextDrawPilePosition = UndoCardInDrawPilePosition();
        presenter.transform.SetParent(drawPile);
        // First sibling makes it child 0, which is the slot UndoCardInDrawPilePosition measures
        // from.
        presenter.transform.SetAsFirstSibling();
        presenter.sortingGroup.sortingLayerName = "Draw";
        presenter.sortingGroup.sortingOrder = maxOrder++;
        presenter.transform
            .DOLocalMove(nextDrawPilePosition, 0.3f)
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                presenter.sortingGroup.sortingOrder = drawPile.childCount;
                undoButton.interactable = true;
            });
        MoveDeckToLeft();
        hudPresenter.SetUndoActiveness(undoController.IsUndoAvailable());
        statsController.DecreaseUsedDrawPileCard();
    }

    /// <summary>
    /// Shifts each deck card +0.15 in x over 0.3 s, starting from wherever it is at call time,
    /// including partway through an earlier tween.
    /// </summary>
    private void MoveDeckToRight()
    {
        var cardList = gameController.DeckCards();
        foreach (Card card in cardList)
        {
            var position =
                cardPresenters[card].transform.localPosition;
            cardPresenters[card]
                .transform.DOLocalMove(
                    new Vector3(
                        position.x + drawPileCardsOffset,
                        position.y,
                        position.z
                    ),
                    0.3f
                )
                .SetEase(Ease.Linear);
        }
    }

    /// <summary>
    /// Flies streak-reward cards from the reward source into new slots at the end of the draw pile,
    /// staggered by 0.1 s each.
    /// </summary>
    public void AddCardToDeck(List<Card> cards)
    {
        var presenters = new List<CardPresenter>();
        for (var i = 0; i < cards.Count; i++)
        {
            CardPresenter presenter = Instantiate(
                cardPrefab,
                streakRewardSourceLocation.position,
                new Quaternion(),
                transform
            );
            presenter.Init(cards[i]);
            cardPresenters.Add(presenter.card, presenter);
            presenters.Add(presenter);
        }

        // Computed while the new cards are still children of this object, so the first new card
        // lands just after the existing last pile card.
        var nextDrawPilePosition = NextCardInDrawPilePosition();
        for (var i = 0; i < presenters.Count; i++)
        {
            CardPresenter presenter = presenters[i];
            presenter.animationPlayer.PlayClip(
                streakRewardAnimation,
                streakRewardAnimation.name,
                i * 0.1f
            );
            presenter.rootAnimationTransform.Rotate(Vector3.up * 180);
            presenter.sortingGroup.sortingLayerName = "Draw";
            presenter.sortingGroup.sortingOrder = presenter.card.order;
            presenter.transform.SetParent(drawPile);

            // SetParent keeps the world position, so this local position is the reward source
            // expressed in draw-pile space.
            var localPosition = presenter.transform.localPosition;
            var firstPosition = localPosition;
            var secondPosition = new Vector3(0, localPosition.y / 2, localPosition.z);
            var thirdPosition = secondPosition;
            var forthPosition = nextDrawPilePosition;
            var fifth = secondPosition;
            var sixth = new Vector3(forthPosition.x, secondPosition.y,
                forthPosition.z);

            // Bezier arc through a control point at x = 0 and half the start height, ending at the
            // slot; each next slot is one offset further left and 0.001 deeper.
            var path = new[]
            {
                secondPosition,
                firstPosition,
                thirdPosition,
                forthPosition,
                fifth,
                sixth
            };
            presenter.transform
                .DOLocalPath(path, streakRewardAnimation.length, PathType.CubicBezier)
                .SetDelay(i * 0.1f);

            nextDrawPilePosition += Vector3.right * -drawPileCardsOffset;
            nextDrawPilePosition += Vector3.forward * 0.001f;
        }
    }

    /// <summary>
    /// Inserts reward cards at deck positions the game controller chose. Every deck card's stored
    /// position is recomputed from its index, the new cards arc into their slots, and the others
    /// slide apart at 70% of the clip.
    /// </summary>
    public void AddCardToDeckRandomIndex(List<Card> cards)
    {
        var presenters = new List<CardPresenter>();
        for (var i = 0; i < cards.Count; i++)
        {
            CardPresenter presenter = Instantiate(
                cardPrefab,
                streakRewardSourceLocation.position,
                new Quaternion(),
                transform
            );
            presenter.Init(cards[i]);
            if (cards[i] is WildCard)
            {
                presenter.SetWildCardImage();
            }
            presenter.transform.SetParent(drawPile);
            cardPresenters.Add(presenter.card, presenter);
            presenters.Add(presenter);
            statsController.IncreaseDrawPileCardNumber(1);
        }

        var cardsInDeck = gameController.DeckCards();
        for (var i = 0; i < cardsInDeck.Count; i++)
        {
            if (cardPresenters.TryGetValue(cardsInDeck[i], out var presenter))
            {
                // Only the stored positions change here; the existing cards are tweened to them
                // later by OpenSpaceInDeckForCards.
                presenter.card.position = DeckCardPositionOfIndex(i);
            }
        }

        for (var i = 0; i < presenters.Count; i++)
        {
            CardPresenter presenter = presenters[i];
            Vector3 nextPosition = presenter.card.position;
            presenter.animationPlayer.PlayClip(
                streakRewardAnimation,
                streakRewardAnimation.name,
                i * 0.1f
            );
            presenter.rootAnimationTransform.Rotate(Vector3.up * 180);
            presenter.sortingGroup.sortingLayerName = "Draw";
            presenter.sortingGroup.sortingOrder = presenter.card.order;
            // Keeps child order equal to deck order so draw-pile child lookups match deck indices.
            presenter.transform.SetSiblingIndex(
                gameController.CardIndexInDeck(presenter.card)
            );
            var localPosition = presenter.transform.localPosition;
            var firstPosition = localPosition;
            var secondPosition = new Vector3(0, localPosition.y / 2, localPosition.z);
            var thirdPosition = secondPosition;
            var forthPosition = nextPosition;
            var fifth = secondPosition;
            var sixth = new Vector3(forthPosition.x, secondPosition.y,
                forthPosition.z);
            var path = new[]
            {
                secondPosition,
                firstPosition,
                thirdPosition,
                forthPosition,
                fifth,
                sixth
            };
            presenter.transform
                .DOLocalPath(path, streakRewardAnimation.length, PathType.CubicBezier)
                .SetDelay(i * 0.1f);
            // Scheduled once per added card, each time with the same delay and the whole list.
            ServiceLocator
                .Find<UnityClock>()
                .Schedule(
                    streakRewardAnimation.length * 0.7f,
                    () =>
                    {
                        OpenSpaceInDeckForCards(cards);
                    },
                    this
                );

            // Wild cards arriving this way are counted and reported as a power-up of the
            // in-game-AI type at price 0.
            if (presenter.card is WildCard)
            {
                analyticsStatController.wildCard++;
                ServiceLocator.Find<EventManager>()
                              .Propagate(new PowerUpEvent(tableauController.TableauCardCount(), Analytics.Item.Type.InGameAi.Value.ToString(), analyticsStatController.wildCard, Analytics.Item.Name.WildCard.Value.ToString(), tableauController.TableauCardCount(), 0), this);
            }
        }
    }

    /// <summary>
    /// Reverses a random-index insertion: each added card flies off toward the reward source and is
    /// destroyed, the pile count drops, and the remaining deck re-slots.
    /// </summary>
    public void UndoAddCardToDeckRandomIndex(List<Card> cards)
    {
        foreach (Card card in cards)
        {
            CardPresenter presenter = cardPresenters[card];
            presenter.transform
                .DOMove(streakRewardSourceLocation.position + Vector3.one * 5, 1f)
                .OnComplete(() =>
                {
                    Destroy(presenter.gameObject);
                });
            statsController.DecreaseDrawPileCardNumber(1);
        }
        UpdateDeckCardPositions();
    }

    /// <summary>
    /// Slot for a deck index. Example: index 3 gives x = -0.45 and z = 0.003.
    /// </summary>
    private Vector3 DeckCardPositionOfIndex(int index)
    {
        return Vector3.right * (index * -drawPileCardsOffset)
            + Vector3.forward * (index * 0.001f);
    }

    /// <summary>
    /// Reloads the card's image from the config that matches its current suit and rank, after the
    /// model has changed its value.
    /// </summary>
    internal void ChangeCardValue(Card card)
    {
        CardPresenter presenter = cardPresenters[card];
        CardConfig cardConfig = cardConfigController.Find(
            presenter.card.suit,
            presenter.card.rank
        );

        presenter.SetImage(cardConfig.image);
    }

    /// <summary>
    /// At counter 0 the bomb explodes and the match ends through EndGame once the explosion
    /// finishes; otherwise only the displayed counter changes.
    /// </summary>
    public void DecreaseBombCard(BombCard bombCard)
    {
        var presenter = GetCardPresenterOf(bombCard);
        if (bombCard.counter == 0)
        {
            ServiceLocator.Find<SoundManager>().PlayBombExplosionSound();
            presenter.ShowBombExplosion(
                () =>
                {
                    this.EndGame();
                }
            );
            return;
        }

        presenter.UpdateBombCounter(isUndo: false);
    }

    public void UndoDecreaseBombCard(BombCard bombCard)
    {
        var presenter = GetCardPresenterOf(bombCard);

        presenter.UpdateBombCounter(isUndo: true);
    }

    /// <summary>
    /// The purple card flies to screen centre and straightens, strikes once per granted card, and
    /// each strike drops a new card onto the front of the deck. It then shrinks away and is removed
    /// before onComplete runs.
    /// </summary>
    public void AddCardToDeckFrontFromPurpleCard(
        PurpleXCard card,
        List<Card> cards,
        Action onComplete
    )
    {
        CardPresenter presenter = cardPresenters[card];
        // The pile count grows by the card's number immediately, before any card is shown.
        statsController.IncreaseDrawPileCardNumber(card.number);
        presenter.sortingGroup.sortingOrder = maxOrder++;
        AnimationClip enteringClip;
        if (IsPositionLeftOf(presenter.transform.position, Vector3.zero))
        {
            enteringClip = purpleIn_LTR;
        }
        else
        {
            enteringClip = purpleIn_RTL;
        }

        Sequence fallSequence = DOTween.Sequence();
        fallSequence
            .InsertCallback(
                0,
                () =>
                {
                    presenter.animationPlayer.PlayClip(enteringClip, enteringClip.name);
                }
            )
            .Insert(
                insertionTime: 0,
                tween: presenter.transform.DOMove(
                    ScreenCenterPosition(),
                    enteringClip.length
                )
            )
            .Insert(
                insertionTime: 0,
                tween: presenter.transform.DORotate(Vector3.zero, enteringClip.length)
            );

        for (int i = 0; i < cards.Count; i++)
        {
            // Each strike takes one strike-clip length: the card is spawned at 35% of it and the
            // remaining 65% is waited out before the next strike.
            fallSequence.AppendCallback(() =>
            {
                presenter.animationPlayer.PlayClipQueued(purpleStrike, "PurpleStrike");
            });
            fallSequence.AppendInterval(purpleStrike.length * 0.35f);
            // Per-iteration copies, so each callback uses its own card and a snapshot of the list.
            Card tempCard = cards[i];
            List<Card> tempList = new List<Card>(cards);
            fallSequence.AppendCallback(() => { AddCardToDeckFront(presenter, tempCard, tempList, () => { }); }
            );
            fallSequence.AppendInterval(purpleStrike.length * 0.65f);
        }

        // Re-slots the deck after roughly 90% of the total fall-back time for all cards. Its timer
        // is independent of the sequence above.
        ServiceLocator
            .Find<UnityClock>()
            .Schedule(
                cards.Count
                    * (cardFallBack_1.length + cardFallBack_2.length)
                    * 0.9f,
                UpdateDeckCardPositions,
                this
            );

        fallSequence.AppendCallback(() =>
        {
            presenter.animationPlayer.PlayClipQueued(purpleOut, "PurpleOut");
            presenter.transform
                .DOScale(0, purpleOut.length)
                .OnComplete(() =>
                {
                    cardPresenters.Remove(presenter.card);
                    Destroy(presenter.gameObject);
                    onComplete();
                });
        });

        ServiceLocator.Find<SoundManager>().PlayPurpleCardSound();
    }

    /// <summary>
    /// Reverses the purple card: every granted card flies back to the purple card's spot and is
    /// destroyed, the deck re-slots, and a new purple presenter drops in from 10 units above and
    /// settles at its original depth.
    /// </summary>
    public void UndoAddCardToDeckFrontFromPurpleCard(
        PurpleXCard purpleCard,
        List<Card> cards
    )
    {
        undoButton.interactable = false;
        foreach (Card card in cards)
        {
            CardPresenter presenter = cardPresenters[card];

            presenter.transform.SetParent(tableau);
            presenter.sortingGroup.sortingLayerName = "Tableau";
            presenter.sortingGroup.sortingOrder = maxOrder++;

            presenter.transform.DOLocalRotate(purpleCard.rotation, 1);
            presenter.transform
                .DOLocalMove(
                    purpleCard.position,
                    500 / 1000f
                )
                .OnComplete(() =>
                {
                    cardPresenters.Remove(presenter.card);
                    Destroy(presenter.gameObject);
                });
            statsController.DecreaseDrawPileCardNumber(1);
        }

        UpdateDeckCardPositions();

        CardPresenter purplePresenter = Instantiate(
            cardPrefab,
            purpleCard.position + new Vector3(1, 10),
            new Quaternion(),
            tableau
        );
        purplePresenter.Init(purpleCard);
        purplePresenter.SetPurpleImage();
        purplePresenter.sortingGroup.sortingLayerName = "Tableau";
        purplePresenter.sortingGroup.sortingOrder = maxOrder++;
        cardPresenters.Add(purplePresenter.card, purplePresenter);

        purplePresenter.transform.DOLocalRotate(purpleCard.rotation, 1);
        purplePresenter.transform
            .DOLocalMove(
                purpleCard.position - Vector3.forward * purpleCard.order * 0.001f,
                500 / 1000f
            )
            .OnComplete(() =>
            {
                purplePresenter.sortingGroup.sortingOrder = purpleCard.order;
                undoButton.interactable = true;
            });
    }

    /// <summary>
    /// The comparison is strict, so equal x counts as not left and selects the right-to-left clips.
    /// </summary>
    private bool IsPositionLeftOf(Vector3 position, Vector3 reference)
    {
        return position.x < reference.x;
    }

    /// <summary>
    /// Viewport centre projected at depth −camera z. With the camera at z = -10, the point lies on
    /// the z = 0 plane.
    /// </summary>
    private Vector3 ScreenCenterPosition()
    {
        return Camera.main.ViewportToWorldPoint(
            new Vector3(0.5f, 0.5f, -1 * Camera.main.transform.position.z)
        );
    }

    /// <summary>
    /// Spawns one granted card at the purple card and arcs it to the front of the draw pile. It
    /// stays parented to the tableau until it lands, so the deck shift below does not move it.
    /// </summary>
    private CardPresenter AddCardToDeckFront(
        CardPresenter purpleCard,
        Card card,
        List<Card> addedCards,
        Action onComplete
    )
    {
        CardPresenter presenter = Instantiate(
            cardPrefab,
            purpleCard.transform.position,
            new Quaternion(),
            tableau
        );

        presenter.Init(card);
        presenter.sortingGroup.sortingLayerName = "Tableau";
        presenter.sortingGroup.sortingOrder = maxOrder++;
        cardPresenters.Add(presenter.card, presenter);

        var _ = gameController.CardIndexInDeck(card);
        // The new card's stored position becomes slot 0 (x 0, z 0), which UpdateDeckCardPositions
        // later keeps consistent.
        cardPresenters[card].card.position = DeckCardPositionOfIndex(0);
        Vector3 firstPosition = presenter.transform.position;
        var x = (drawPile.position.x + presenter.transform.position.x) / 2;
        Vector3 secondPosition = new(x, 3, firstPosition.z);
        Vector3 thirdPosition = firstPosition;
        Vector3 forthPosition = new(
            firstPosition.x,
            secondPosition.y,
            firstPosition.z
        );
        Vector3 fifthPosition = new(
            drawPile.position.x,
            secondPosition.y,
            firstPosition.z
        );
        Vector3 sixthPosition = drawPile.position;
        // The first leg peaks at y = 3, midway toward the pile; the second leg comes down onto the
        // pile.
        var path = new[] { secondPosition, thirdPosition, forthPosition };
        var pathToDeck = new[] { sixthPosition, fifthPosition, drawPile.position };
        presenter.animationPlayer.PlayClip(cardFallBack_1, cardFallBack_1.name);
        presenter.transform
            .DOPath(path, cardFallBack_1.length, PathType.CubicBezier)
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                presenter.animationPlayer.PlayClip(cardFallBack_2, cardFallBack_2.name);
                // At 70% of the second clip, every current pile child steps one offset left and
                // 0.001 deeper to make room at the front.
                ServiceLocator
                    .Find<UnityClock>()
                    .Schedule(
                        cardFallBack_2.length * 0.7f,
                        () =>
                        {
                            MoveDeckToLeft(addedCards);
                        },
                        this
                    );
                presenter.transform
                    .DOPath(pathToDeck, cardFallBack_2.length, PathType.CubicBezier)
                    .SetEase(Ease.Linear)
                    .OnComplete(() =>
                    {
                        onComplete();
                        presenter.transform.SetParent(drawPile);
                        presenter.sortingGroup.sortingLayerName = "Draw";
                        presenter.sortingGroup.sortingOrder = card.order;
                        // Restores the z depth of the card's slot, which the path above moved in x
                        // and y only.
                        presenter.transform.position += Vector3.forward* card.position.z;
                    });
            });

        return presenter;
    }

    /// <summary>
    /// Adds cards to the end of the draw pile as wild cards, one after another: after a 0.1 s wait,
    /// each gets its wild look and then a 0.5 s move and a 0.3 s pause. Example: 2 cards take 1.7
    /// s.
    /// </summary>
    public void AddWildCardToDeck(List<Card> cards)
    {
        var presenters = new List<CardPresenter>();
        for (var i = 0; i < cards.Count; i++)
        {
            CardPresenter presenter = Instantiate(
                cardPrefab,
                transform,
                worldPositionStays: false
            );
            presenter.Init(cards[i]);
            cardPresenters.Add(presenter.card, presenter);
            presenters.Add(presenter);
        }

        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(.1f);
        for (var i = 0; i < presenters.Count; i++)
        {
            CardPresenter presenter = presenters[i];
            sequence.AppendCallback(() =>
            {
                presenter.SetWildCardImage();
                presenter.sortingGroup.sortingLayerName = "Draw";
                presenter.sortingGroup.sortingOrder = presenter.card.order;
            });
            Vector3 nextDrawPilePosition = NextCardInDrawPilePosition();
            presenter.transform.SetParent(drawPile);
            sequence
                .Append(
                    presenter.transform.DOLocalMove(
                        nextDrawPilePosition,
                        0.5f
                    )
                )
                .AppendInterval(0.3f);
        }

        sequence.Play();
    }

    /// <summary>
    /// An empty pile gives z = 0.001. Otherwise the result is one offset left of the last child and
    /// 0.001 deeper. Example: last child at (-0.30, 0, 0.003) gives (-0.45, 0, 0.004).
    /// </summary>
    private Vector3 NextCardInDrawPilePosition()
    {
        Vector3 nextCardInDrawPilePosition;
        if (drawPile.childCount == 0)
        {
            nextCardInDrawPilePosition = Vector3.forward * 0.001f;
        }
        else
        {
            Vector3 lastCardPosition = drawPile
                .GetChild(drawPile.childCount - 1)
                .localPosition;
            nextCardInDrawPilePosition = Vector3.right
                * (lastCardPosition.x - drawPileCardsOffset);
            nextCardInDrawPilePosition += Vector3.forward * (lastCardPosition.z + 0.001f);
        }

        return nextCardInDrawPilePosition;
    }

    /// <summary>
    /// Position one offset to the right and 0.001 nearer than the presenter at the card's deck
    /// index, or the first slot when the pile is empty.
    /// </summary>
    private Vector3 PositionOfCardInDrawPile(Card card)
    {
        Vector3 cardInDrawPilePosition;
        int index = gameController.CardIndexInDeck(card);
        if (drawPile.childCount == 0)
        {
            cardInDrawPilePosition = Vector3.forward * 0.001f;
        }
        else
        {
            Vector3 previousCardPosition = drawPile
                .GetChild<CardPresenter>(index)
                .card.position;
            cardInDrawPilePosition = Vector3.right
                * (previousCardPosition.x + drawPileCardsOffset);
            cardInDrawPilePosition += Vector3.forward
                * (previousCardPosition.z - 0.001f);
        }

        return cardInDrawPilePosition;
    }

    /// <summary>
    /// Relative tweens step every pile child after the card's deck index one slot left and deeper
    /// in 0.1 s.
    /// </summary>
    private void MoveRestOfTheCardsInDeckToLeft(Card card)
    {
        int index = gameController.CardIndexInDeck(card);
        for (int i = index + 1; i < drawPile.childCount; i++)
        {
            Transform cardInDrawPile = drawPile.GetChild(i);
            cardInDrawPile.DOLocalMoveX(-drawPileCardsOffset, 0.1f).SetRelative();
            cardInDrawPile.DOLocalMoveZ(0.001f, 0.1f).SetRelative();
        }
    }

    /// <summary>
    /// Slides existing deck cards to their recomputed positions and orders; the newly added cards
    /// and cards without a presenter are skipped.
    /// </summary>
    private void OpenSpaceInDeckForCards(List<Card> cards)
    {
        IList<Card> currentCards = gameController.DeckCards();
        foreach (Card card in currentCards)
        {
            if (cards.Contains(card) || !cardPresenters.TryGetValue(card, out var presenter))
            {
                continue;
            }

            presenter.transform.DOLocalMove(presenter.card.position, 0.1f);
            presenter.sortingGroup.sortingOrder = presenter.card.order;
        }
    }

    /// <summary>
    /// Resets every deck card's stored position and visual slot from its deck index and aligns
    /// child order with deck order.
    /// </summary>
    private void UpdateDeckCardPositions()
    {
        IList<Card> cards = gameController.DeckCards();
        for (var i = 0; i < cards.Count; i++)
        {
            if (cardPresenters.TryGetValue(cards[i], out var presenter))
            {
                presenter.card.position = DeckCardPositionOfIndex(i);
                presenter.transform.DOLocalMove(presenter.card.position, 0.1f);
                presenter.transform.SetSiblingIndex(i);
            }
        }
    }

    /// <summary>
    /// Slot in front of the current first child: x = 0 and 0.001 nearer than that child, or z =
    /// 0.001 on an empty pile.
    /// </summary>
    private Vector3 UndoCardInDrawPilePosition()
    {
        Vector3 nextCardInDrawPilePosition;
        if (drawPile.childCount == 0)
        {
            nextCardInDrawPilePosition = Vector3.forward * 0.001f;
        }
        else
        {
            Vector3 firstCardInDrawPilePosition = drawPile.GetChild(0).localPosition;
            nextCardInDrawPilePosition = Vector3.forward
                * (firstCardInDrawPilePosition.z - 0.001f);
        }

        return nextCardInDrawPilePosition;
    }

    /// <summary>
    /// Shifts each deck card one offset left over 0.1 s, starting from its current local position.
    /// </summary>
    private void MoveDeckToLeft()
    {
        var cardList = gameController.DeckCards();
        foreach (Card card in cardList)
        {
            var position =
                cardPresenters[card].transform.localPosition;
            cardPresenters[card]
                .transform.DOLocalMove(
                    new Vector3(
                        position.x - drawPileCardsOffset,
                        position.y,
                        position.z
                    ),
                    duration: 0.1f
                );
        }
    }

    /// <summary>
    /// Steps every draw-pile child one slot left and 0.001 deeper with relative tweens.
    /// </summary>
    private void MoveDeckToLeft(List<Card> cards)
    {
        for (var i = 0; i < drawPile.childCount; i++)
        {
            Transform cardInDrawPile = drawPile.GetChild(i);
            cardInDrawPile.DOLocalMoveX(-drawPileCardsOffset, 0.1f).SetRelative();
            cardInDrawPile.DOLocalMoveZ(0.001f, 0.1f).SetRelative();
        }
    }

    /// <summary>
    /// Flips the card up unless it is face up by default, in which case onComplete runs at once.
    /// Rope partners stay dimmed until both cards are face up and the partner is in the active
    /// field.
    /// </summary>
    private void FaceUpCard(Card card, Action onComplete)
    {
        CardPresenter presenter = cardPresenters[card];
        presenter.OnFaceUp();
        if (!card.IsFacedUpByDefault)
        {
            // LocalAxisAdd turns the card a further -180° from its current rotation, which undoes
            // the 180° face-down turn applied at deal time.
            presenter
                .rootAnimationTransform.DORotate(
                    new Vector3(0, -180, 0),
                    0.3f,
                    RotateMode.LocalAxisAdd
                )
                .OnComplete(() =>
                {
                    onComplete();
                });
        }
        else
        {
            onComplete();
        }

        if (tableauController.IsACardConnectedTo(card))
        {
            Card connectedCard = tableauController.ConnectedCardTo(card);
            if (
                !connectedCard.IsFacedUp
                || !tableauController.IsCardInActiveField(connectedCard)
            )
            {
                presenter.ObscureCard(true);
            }
            else
            {
                var connectedPres = GetCardPresenterOf(connectedCard);
                connectedPres.ObscureCard(false);
                presenter.ObscureCard(false);
            }
        }
    }

    /// <summary>
    /// The mirror of FaceUpCard: it turns the card back +180° before the face-down visuals apply,
    /// and dims a face-up rope partner because the pair is no longer playable.
    /// </summary>
    private void FaceDownCard(Card card)
    {
        CardPresenter presenter = cardPresenters[card];
        if (!card.IsFacedUpByDefault)
        {
            presenter
                .rootAnimationTransform.DORotate(
                    new Vector3(0, 180, 0),
                    0.3f,
                    RotateMode.LocalAxisAdd
                )
                .OnComplete(() =>
                {
                    presenter.OnFaceDown();
                });
        }
        else
        {
            presenter.OnFaceDown();
        }

        if (tableauController.IsACardConnectedTo(card))
        {
            var connectedCard = tableauController.ConnectedCardTo(card);
            if (!connectedCard.IsFacedUp)
            {
                return;
            }

            var connectedPres = GetCardPresenterOf(connectedCard);
            connectedPres.ObscureCard(true);
        }
    }

    /// <summary>
    /// Fans the discard pile out to the right, child i by 0.3 × i (child 3 moves 0.9), and swaps
    /// the toggle buttons.
    /// </summary>
    public void ShowDiscardedCards()
    {
        var offset = 0.3f;
        for (var i = 0; i < discardPile.childCount; i++)
        {
            discardPile.GetChild(i).transform.position += i * offset * Vector3.right;
        }

        showDiscardedCards.gameObject.SetActive(false);
        hideDiscardedCards.gameObject.SetActive(true);
    }

    /// <summary>
    /// Subtracts the same per-child offsets as ShowDiscardedCards, so the two calls must alternate
    /// to return the cards to their stacked positions.
    /// </summary>
    public void HideDiscardedCards()
    {
        var offset = 0.3f;
        for (var i = 0; i < discardPile.childCount; i++)
        {
            discardPile.GetChild(i).transform.position -= i * offset * Vector3.right;
        }

        showDiscardedCards.gameObject.SetActive(true);
        hideDiscardedCards.gameObject.SetActive(false);
    }

    /// <summary>
    /// Leaves the match. Result-choice and difficulty analytics are sent only when isClosed is set.
    /// The step is the level's card-priority count on a win and the remaining tableau count on a
    /// loss. Challenge levels return to the hub, others to the map.
    /// </summary>
    public void BackToMap(bool isClosed, bool winStatus)
    {
        if (isClosed)
        {
            var resultStep =
                winStatus
                    ? levelConfig.cardPriorities.Count
                    : tableauController.TableauCardCount();
            var pageName =
                winStatus
                    ? Analytics.Page.Name.ResultWin.Value.ToString()
                    : Analytics.Page.Name.ResultLose.Value.ToString();
            var pageSource =
                winStatus
                    ? Analytics.Page.Source.OnDemand.Value.ToString()
                    : Analytics.Page.Source.Button.Value.ToString();
            ServiceLocator.Find<EventManager>()
                          .Propagate(new ResultChoiceEvent(resultStep,
                               pageName,
                               pageSource,
                               (int)Analytics.Activity.Step.Close.Value), this);
            ServiceLocator.Find<EventManager>()
                          .Propagate(new MatchDifficultyConfigEvent("result",
                               tableauController.TableauCardCount()), this);
        }
        ServiceLocator.Find<PersistentDataManager>().Save();
        ServiceLocator.Find<AdjustAnalyticsManager>().ResetMatchId();
        ServiceLocator.Find<EventManager>().Propagate(new GameBackToMapGameEvent(), this);

        if (levelConfig.isChallengeLevel)
        {
            GoToHub();
        }
        else
        {
            GoToMap();
        }
    }

    private void GoToHub()
    {
        ServiceLocator
            .Find<SceneLoadingManager>()
            .GoToScene(SceneName.Game, SceneName.Hub, null);
    }

    private void GoToMap()
    {
        ServiceLocator
            .Find<SceneLoadingManager>()
            .GoToScene(SceneName.Game, SceneName.MapSaga, null);
    }

    /// <summary>
    /// Flags a retry on the blackboard and sends its own result analytics, then leaves through
    /// BackToMap with isClosed false so no second result-choice event goes out.
    /// </summary>
    public void Retry(bool winStatus)
    {
        ServiceLocator.Find<BlackboardManager>().Add(new RetryLevel());
        var resultStep =
            winStatus
                ? levelConfig.cardPriorities.Count
                : tableauController.TableauCardCount();
        var pageName =
            winStatus
                ? Analytics.Page.Name.ResultWin.Value.ToString()
                : Analytics.Page.Name.ResultLose.Value.ToString();
        var pageSource =
            winStatus
                ? Analytics.Page.Source.OnDemand.Value.ToString()
                : Analytics.Page.Source.Button.Value.ToString();

        ServiceLocator.Find<EventManager>()
                      .Propagate(new ResultChoiceEvent(resultStep,
                           pageName,
                           pageSource,
                           (int)Analytics.Activity.Step.ReplayLevel.Value), this);
        ServiceLocator.Find<EventManager>()
                      .Propagate(new MatchDifficultyConfigEvent("result",
                           tableauController.TableauCardCount()), this);
        BackToMap(false, false);
    }

    /// <summary>
    /// Like Retry, but flags the next level instead.
    /// </summary>
    public void NextLevel(bool winStatus)
    {
        ServiceLocator.Find<BlackboardManager>().Add(new NextLevel());

        var resultStep =
            winStatus
                ? levelConfig.cardPriorities.Count
                : tableauController.TableauCardCount();
        var pageName =
            winStatus
                ? Analytics.Page.Name.ResultWin.Value.ToString()
                : Analytics.Page.Name.ResultLose.Value.ToString();
        var pageSource =
            winStatus
                ? Analytics.Page.Source.OnDemand.Value.ToString()
                : Analytics.Page.Source.Button.Value.ToString();

        ServiceLocator.Find<EventManager>().Propagate(new ResultChoiceEvent(resultStep, pageName, pageSource, (int)Analytics.Activity.Step.NextLevel.Value), this);
        ServiceLocator.Find<EventManager>()
            .Propagate(new MatchDifficultyConfigEvent("result",
                tableauController.TableauCardCount()), this);
        BackToMap(false, false);
    }

    /// <summary>
    /// Flags the lucky wheel and leaves with the caller's close and win flags, so analytics are
    /// sent only when isClosed is set.
    /// </summary>
    public void LuckyWheel(bool isClosed, bool winStatus)
    {
        ServiceLocator.Find<BlackboardManager>().Add(new LuckyWheel());
        BackToMap(isClosed, winStatus);
    }

    public void BlockUI()
    {
    }

    /// <summary>
    /// The indexer throws KeyNotFoundException when the card has no presenter.
    /// </summary>
    internal CardPresenter GetCardPresenterOf(Card card)
    {
        return cardPresenters[card];
    }

    /// <summary>
    /// Looks the presenter up with a new NormalCard carrying the id, which works only because Card
    /// equality matches cards with the same id. Returns null when nothing matches.
    /// </summary>
    public CardPresenter GetCardPresenterOf(int cardId)
    {
        cardPresenters.TryGetValue(new NormalCard(cardId), out var presenter);
        return presenter;
    }

    /// <summary>
    /// The caller must pass a rank held by some face-up tableau card; the first match in
    /// FacedUpCards order is used.
    /// </summary>
    public CardPresenter GetFacedUpCardPresenterWithRankOf(int rank)
    {
        var card = tableauController.FacedUpCards()
            .ToList()
            .Find(x => x.rank == rank);

        return GetCardPresenterOf(card);
    }

    /// <summary>
    /// The Escape key (also the Android back button) opens an exit confirmation, but only when no
    /// popup is showing. Confirming reports the tableau credits and the game type, then leaves.
    /// </summary>
    private void LateUpdate()
    {
        if (!Input.GetKeyDown(KeyCode.Escape)) return;

        if (ServiceLocator.Find<UIManager>().CurrentPopup != null) return;

        ServiceLocator.Find<UIManager>().OpenPopup<Popup_Confirmation>().Setup(string.Empty, () =>
        {
            var tableauCredits = statsController.TableauCredits();
            var gameType =
                levelConfig.isChallengeLevel
                    ? "core_challenge"
                    : "core_campaign";
            ServiceLocator.Find<EventManager>()
                .Propagate(new InMatchBackEvent(gameType,
                    tableauCredits), this);
            BackToMap(false, false);
        }, () => { });
    }

    private void DrawFromDeck()
    {
        gameController.DiscardTheTopCardFromDeck();
    }

    /// <summary>
    /// Removes the game controller registered in Start so the next scene cannot find a stale one,
    /// and clears the sound streak.
    /// </summary>
    private void OnDestroy()
    {
        ServiceLocator.UnRegister(gameController);
        ServiceLocator.Find<SoundManager>().ResetStreak();
    }

    /// <summary>
    /// Passes the stage change straight to the tableau controller.
    /// </summary>
    public void ChangeStageTo(List<CardEditorData> cardPriorities,
        int stageIndex, Action onComplete)
    {
        tableauController.ChangeStageTo(cardPriorities, stageIndex, onComplete);
    }

    /// <summary>
    /// Creates presenters for a new stage's tableau cards 10 units above their spots and drops them
    /// into place over 2 s. onComplete runs after the same 2 s. Undo history is cleared and the new
    /// stage's ropes are built.
    /// </summary>
    public void SwitchToNewStage(Action onComplete)
    {
        foreach (Card card in gameController.TableauCards())
        {
            CardPresenter clone;
            if (card is BombCard)
            {
                clone = Instantiate(
                    cardPrefabBomb,
                    tableau.transform,
                    worldPositionStays: false
                );
            }
            else if (card is BigCard)
            {
                clone = Instantiate(
                    cardPrefabBigCard,
                    tableau.transform,
                    worldPositionStays: false
                );
            }
            else if (card is LadderCard)
            {
                clone = Instantiate(
                    cardPrefabLadder,
                    tableau.transform,
                    worldPositionStays: false
                );
            }
            else
            {
                clone = Instantiate(
                    cardPrefab,
                    tableau.transform,
                    worldPositionStays: false
                );
            }
            clone.Init(card);
            clone.SetImage(card.image);
            Vector3 cardPosition = card.position - Vector3.forward * card.position.z;
            cardPosition -= 0.001f * card.order * Vector3.forward;
            cardPosition += Vector3.up * 10;
            clone.transform.position = cardPosition;

            // Only the purple and bomb looks are applied here; bird, flower and butterfly markers
            // are not.
            if (card is PurpleXCard)
                clone.SetPurpleImage();
            else if (card is BombCard)
                clone.SetBombCard();

            clone.rootAnimationTransform.eulerAngles = card.rotation;
            if (!card.IsFacedUp && !card.IsFacedUpByDefault)
                clone.rootAnimationTransform.Rotate(Vector3.up, 180);
            clone.sortingGroup.sortingLayerName = "Tableau";
            clone.sortingGroup.sortingOrder = card.order;
            clone.transform.DOLocalMoveY(-10, 2).SetRelative();
            cardPresenters.Add(card, clone);
        }

        ServiceLocator
            .Find<UnityClock>()
            .Schedule(2, onComplete, this);
        undoController.ResetSequence();
        InitRopes();
    }

    /// <summary>
    /// After a cover is removed, un-dims every face-up card whose rope partner is face up and
    /// available.
    /// </summary>
    public void UpdateFacedUpCardsAfterCoverRemoval()
    {
        foreach (Card card in tableauController.FacedUpCards())
        {
            if (tableauController.IsConnectedCardFacedUpAndAvailable(card))
            {
                GetCardPresenterOf(card).ObscureCard(false);
            }
        }
    }

    /// <summary>
    /// Saves persistent data whenever the application quits.
    /// </summary>
    private void OnApplicationQuit()
    {
        ServiceLocator.Find<PersistentDataManager>().Save();
    }

    /// <summary>
    /// When the app is backgrounded, it saves, then reports the state: an empty tableau as a win
    /// page, an empty deck as a lose page, and anything else as still in the match.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            ServiceLocator.Find<PersistentDataManager>().Save();
            int gameResult = 0;
            string pageName;
            string stepName;
            if (tableauController.TableauCardCount() == 0)
            {
                gameResult = tableauController.TableauCardCount();
                pageName = Analytics.Page.Name.ResultWin.Value.ToString();
                stepName = Analytics.Activity.Type.EndMatch.Value.ToString();
            }
            else if (gameController.deckCardsNumber.Value() == 0)
            {
                gameResult = tableauController.TableauCardCount();
                pageName = Analytics.Page.Name.ResultLose.Value.ToString();
                stepName = Analytics.Activity.Type.EndMatch.Value.ToString();
            }
            else
            {
                gameResult = 0;
                pageName = Analytics.Page.Name.Match.Value.ToString();
                stepName = Analytics.Activity.Type.InMatch.Value.ToString();
            }
            ServiceLocator.Find<EventManager>().Propagate(new AppMinimizeEvent(gameResult, pageName, stepName), this);
            ServiceLocator.Find<EventManager>().Propagate(new MatchDifficultyConfigEvent("app_minimize", tableauController.TableauCardCount()), this);
        }
    }

    /// <summary>
    /// The setters from here down turn individual HUD elements, the reward controller, the streak
    /// reward and the draw pile on or off.
    /// </summary>
    public void SetCoinHudActiveness(bool isActive)
    {
        hudPresenter.SetCoinHudActiveness(isActive);
    }

    public void SetRewardControllerActiveness(bool isActive)
    {
        rewardController.SetActiveness(isActive);
    }

    /// <summary>
    /// Streak HUD visibility and the streak controller's enabled state always change together.
    /// </summary>
    public void SetStreakRewardActiveness(bool isActive)
    {
        hudPresenter.SetStreakRewardActiveness(isActive);
        if (isActive)
        {
            streakController.EnableExternally();
        }
        else
        {
            streakController.DisableExternally();
        }
    }

    /// <summary>
    /// Replaces the game controller's win listener with the given action instead of ShowWin.
    /// </summary>
    public void OverwriteWin(Action action)
    {
        gameController.OverwriteOnWinListener(action);
    }

    public void SetEndGameActiveness(bool isActive)
    {
        hudPresenter.SetEndGameActiveness(isActive);
    }

    public void SetWildCardActiveness(bool isActive)
    {
        hudPresenter.SetWildCardActiveness(isActive);
    }

    public void SetDrawPileActiveness(bool isActive)
    {
        drawPile.gameObject.SetActive(isActive);
    }

    public void SetUndoActiveness(bool isActive)
    {
        hudPresenter.SetUndoSettingActiveness(isActive);
    }

    public void SetSettingsButtonActiveness(bool isActive)
    {
        hudPresenter.SetMenuButtonActiveness(isActive);
    }
#endregion
}
