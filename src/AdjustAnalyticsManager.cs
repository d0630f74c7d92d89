/*
 * Turns the game's analytics events into Adjust SDK events. On construction the instance is
 * configured and registered with the game event manager. ProcessEvent ignores anything that is not
 * an AnalyticEvents, and while the device is offline it also drops event types registered through
 * AddEventsThatShouldNotBeCalledWhenOffline. It then routes each event by category and concrete
 * type to one handler. Each handler fills a string-keyed dictionary with event-specific fields
 * plus a shared block of player state, then hands it with a fixed event token to TrackAdjustEvent,
 * or for purchases to TrackPurchaseAdjustEvent. Match id, challenge mode and map page number are
 * set from outside and read by later handlers, and one-time flag events are guarded by PlayerPrefs
 * entries keyed by their token.
 */
using System;
using System.Collections.Generic;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Base.SplitTesting;
using Norbevex.Foundation.MarketManagement;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Analytics sink built on AnalyticsManagerTemplate. It keeps per-session state (current match id,
/// challenge mode, two frequency counters) that handlers stamp onto outgoing events. The handlers
/// dereference the cached managers, so Init must have run before the first event is dispatched to
/// them.
/// </summary>
public class AdjustAnalyticsManager : AnalyticsManagerTemplate
{
    /// <summary>
    /// Tokens for the one-time "complete level" flags of item levels 1 to 30, looked up as
    /// FLAG_COMPLETE_LVL[itemLvl - 1]. For example, level 1 reads index 0 and level 30 reads index
    /// 29, so the list must keep exactly one entry per level in that order.
    /// </summary>
    private readonly List<string> FLAG_COMPLETE_LVL = new List<string>
    {
        "frxyxl", "z0wsu8", "m4zuro", "ogjdjk", "4raxoq", "g7mxrq", "hurifr", "38kdpp", "8cp9si", "yqml5u",
        "uly0p2", "22mp4b", "g6c2zp", "moik4h", "8nasmo", "hno1pj", "3g3uwy", "ix5bbw", "jtvut1", "a599hp",
        "teceuk", "cw65w1", "b0ls0d", "ma8gqn", "ua8t49", "o0pcgj", "ccpxq6", "csezc3", "iaag78", "5j5bds"
    };

    /// <summary>
    /// Tokens for the one-time "complete level" flags at every fifth item level from 35 to 100,
    /// looked up as itemLvl / 5 - 7. For example, level 35 reads index 0, level 40 reads index 1
    /// and level 100 reads index 13, which is why there are fourteen entries. Inserting or removing
    /// one shifts every later level onto the wrong token.
    /// </summary>
    private readonly List<string> FLAG_COMPLETE_LVL_5 = new List<string>
    {
        "kyi49m", "wfrbdp", "q3cg4f", "z4gywv", "btersu", "q0u2lp", "wq7gsm",
        "lcjgp0", "ph6ep7", "c3z3os", "uzl8a7", "da7k81", "g7jx0p", "qwuj7a"
    };

    /// <summary>
    /// Exact runtime types that ProcessEvent drops while offline. Lookup uses evt.GetType(), so
    /// registering a base type does not cover its subclasses.
    /// </summary>
    private readonly HashSet<Type> eventsShouldNotBeCalledWhenOffline = new HashSet<Type>();

    private LevelManager levelManager;
    private ChunkManager chunkManager;
    private ConsumableInventory inventory;
    /// <summary>
    /// Id of the match in progress, stamped on match-related events. Zero means no match: the
    /// economy and shop handlers include it only when it is non-zero, while the in-match handlers
    /// send it unconditionally.
    /// </summary>
    private long matchId;
    /// <summary>
    /// Chooses between the challenge and campaign activity source returned by ActivitySource. It
    /// stays set until ResetIsChallenge is called.
    /// </summary>
    private bool isChallenge;
    /// <summary>
    /// Page number reported by the map harvest event. It is public and defaults to 1; it is never
    /// changed here, only read by ProcessMapHarvestEvent.
    /// </summary>
    public int mapPageNumber = 1;
    /// <summary>
    /// Running count of inventory-failed events this session. It is pre-incremented when sent, so
    /// the first event reports 1. It lives only in memory and is zeroed by Init.
    /// </summary>
    private int inventoryFailedFrequency;
    /// <summary>
    /// Running count of shop openings this session, reported as the activity step. It follows the
    /// same pre-increment and reset rules as inventoryFailedFrequency.
    /// </summary>
    private int shopOpenFrequency;

    public AdjustAnalyticsManager()
    {
        // Configuration is applied first, so by the time the instance is registered to receive
        // game events its configured values are already in place.
        ServiceLocator.Find<ConfigurationManager>().Configure(this);

        ServiceLocator.Find<GameEventManager>().Register(this);
    }

    /// <summary>
    /// Resolves the managers the handlers read on every event. The two frequency counters start
    /// from zero again here, so calling Init a second time restarts their numbering at 1.
    /// </summary>
    public override void Init()
    {
        levelManager = ServiceLocator.Find<LevelManager>();
        chunkManager = ServiceLocator.Find<ChunkManager>();
        inventory = ServiceLocator.Find<ConsumableInventory>();

        inventoryFailedFrequency = 0;
        shopOpenFrequency = 0;
    }

    /// <summary>
    /// Entry point for every game event delivered to this manager. It applies two gates, then
    /// dispatches through a two-level type switch: first on the category base type, then on the
    /// concrete event. An event whose category or concrete type matches no case produces nothing.
    /// </summary>
    protected override void ProcessEvent(GameEvent evt)
    {
        // Non-analytic game events are dropped silently before any offline check or dispatch.
        if (!(evt is AnalyticEvents))
        {
            return;
        }

        // The offline filter drops only types explicitly registered in
        // eventsShouldNotBeCalledWhenOffline. Every other analytic event is still passed to Adjust
        // while unreachable.
        if (IsOffline() && eventsShouldNotBeCalledWhenOffline.Contains(evt.GetType()))
        {
            return;
        }

        // Pattern cases are tried top to bottom, and the first category type that matches wins. If
        // a concrete event derived from two category bases, only the earlier region would see it.
        switch (evt)
        {
            #region DifficultyCore

            case DifficultyCoreAnalyticEvents evtC:
                switch (evtC)
                {
                    // Besides its own event, a win also drives the one-time "complete level" flags
                    // through ProcessResultWinEvent.
                    case ResultWinEvent evtResultWin:
                        ProcessResultWinEvent(evtResultWin);
                        break;
                    case ResultLoseEvent evtResultLose:
                        ProcessResultLoseEvent(evtResultLose);
                        break;
                    case ResultChoiceEvent evtResultChoice:
                        ProcessResultChoiceEvent(evtResultChoice);
                        break;
                    case LoadMatchEvent evtLoadMatch:
                        ProcessLoadMatchEvent(evtLoadMatch);
                        break;
                    case EndMatchActivatedEvent evtEndMatchActivated:
                        ProcessEndMatchActivatedEvent(evtEndMatchActivated);
                        break;
                    case StreakDoneEvent evtStreakDone:
                        ProcessStreakDoneEvent(evtStreakDone);
                        break;
                    case InMatchBackEvent evtInMatchBack:
                        ProcessInMatchBackEvent(evtInMatchBack);
                        break;
                    case MatchDifficultyConfigEvent evtMatchDifficultyConfig:
                        ProcessMatchDifficultyConfigEvent(evtMatchDifficultyConfig);
                        break;
                    case AppMinimizeEvent evtAppMinimize:
                        ProcessAppMinimizeEvent(evtAppMinimize);
                        break;
                }

                break;

            #endregion

            #region MoveEfficiency

            case MoveEfficiencyAnalyticEvents evtM:
                switch (evtM)
                {
                    case PowerUpEvent evtPowerUp:
                        ProcessPowerUpEvent(evtPowerUp);
                        break;
                    case FailedMoveEvent evtFailedMove:
                        ProcessFailedMoveEvent(evtFailedMove);
                        break;
                }

                break;

            #endregion

            #region Economy

            case EconomyAnalyticEvents evtE:
                switch (evtE)
                {
                    case MapHarvestEvent evtMapHarvest:
                        ProcessMapHarvestEvent(evtMapHarvest);
                        break;
                    case InventoryFailedEvent evtInventoryFailed:
                        ProcessInventoryFailedEvent(evtInventoryFailed);
                        break;
                    case BonusEvent evtBonus:
                        ProcessBonusEvent(evtBonus);
                        break;
                }

                break;

            #endregion

            #region OnBoarding

            case OnBoardingAnalyticEvents evtB:

                switch (evtB)
                {
                    case TutorialEvent evtTutorial:
                        ProcessTutorialEvent(evtTutorial);
                        break;
                }

                break;

            #endregion

            #region PreMatch

            case PreMatchAnalyticEvents evtPM:

                switch (evtPM)
                {
                    case MatchInfoOpenEvent evtMatchInfoOpen:
                        ProcessMatchInfoOpenEvent(evtMatchInfoOpen);
                        break;
                    case MatchInfoCloseEvent evtMatchInfoClose:
                        ProcessMatchInfoCloseEvent(evtMatchInfoClose);
                        break;
                }

                break;

            #endregion

            #region Social

            case SocialAnalyticEvents evtS:

                switch (evtS)
                {
                    case InvitationEvent evtInvitation:
                        ProcessInvitationEvent(evtInvitation);
                        break;
                    case PollEvent evtPoll:
                        ProcessPollEvent(evtPoll);
                        break;
                    case RateUsCloseEvent evtRateUsClose:
                        ProcessRateUsCloseEvent(evtRateUsClose);
                        break;
                    case RateUsConfirmEvent evtRateUsConfirm:
                        ProcessRateUsConfirmEvent(evtRateUsConfirm);
                        break;
                }

                break;

            #endregion

            #region Shop

            case ShopAnalyticEvents evtSh:

                switch (evtSh)
                {
                    case PurchaseFailedEvent evtPurchaseFailed:
                        ProcessPurchaseFailedEvent(evtPurchaseFailed);
                        break;
                    case ShopOpenEvent evtShopOpen:
                        ProcessShopOpenEvent(evtShopOpen);
                        break;
                    case PurchaseSuccessEvent evtPurchaseSuccess:
                        ProcessPurchaseSuccessEvent(evtPurchaseSuccess);
                        break;
                }

                break;

            #endregion

            #region MetaProgress

            case MetaProgressAnalyticEvents evtMeta:

                // Map and chunk events share the MetaProgress feature; their handlers differ
                // mainly in page name, page source and activity name.
                switch (evtMeta)
                {
                    case ChunkOpenEvent evtChunkOpen:
                        ProcessChunkOpenEvent(evtChunkOpen);
                        break;
                    case ChunkUnlockEvent evtChunkUnlock:
                        ProcessChunkUnlockEvent(evtChunkUnlock);
                        break;
                    case MapOpenEvent evtMapOpen:
                        ProcessMapOpenEvent(evtMapOpen);
                        break;
                }

                break;

            #endregion

            #region StoryDialogue

            case StoryDialogueAnalyticEvents evtStory:

                switch (evtStory)
                {
                    case StoryDialogueLoadEvent evtStoryLoad:
                        ProcessStoryDialogueLoadEvent(evtStoryLoad);
                        break;
                    case StoryDialogueSkipEvent evtStorySkip:
                        ProcessStoryDialogueSkipEvent(evtStorySkip);
                        break;
                }

                break;

            #endregion

            #region Ad

            case AdAnalyticEvents evtAd:

                switch (evtAd)
                {
                    case AdReadyEvent evtAdReady:
                        ProcessAdReadyEvent(evtAdReady);
                        break;
                    case AdRequestEvent evtAdRequest:
                        ProcessAdRequestEvent(evtAdRequest);
                        break;
                    case AdCompleteEvent evtAdComplete:
                        ProcessAdCompleteEvent(evtAdComplete);
                        break;
                    case AdIncompleteEvent evtAdInComplete:
                        ProcessAdInCompleteEvent(evtAdInComplete);
                        break;
                }

                break;
            #endregion

            #region Flag

            case FlagAnalyticEvents evtFlag:

                // These handlers send at most once per device: each checks and sets a PlayerPrefs
                // entry named after its event token.
                switch (evtFlag)
                {
                    case FirstLoadEvent evtFirstLoad:
                        ProcessFirstLoadEvent(evtFirstLoad);
                        break;
                    case TutorialStartEvent evtTutorialStart:
                        ProcessTutorialStartEvent(evtTutorialStart);
                        break;
                    case TutorialFinishEvent evtTutorialFinish:
                        ProcessTutorialFinishEvent(evtTutorialFinish);
                        break;
                }

                break;

                #endregion
        }
    }

    /// <summary>
    /// Reports a tutorial step under the OnBoarding feature. The page name, page source, activity
    /// type and step all come from the event, and the activity source follows challenge mode.
    /// </summary>
    private void ProcessTutorialEvent(TutorialEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "y9f43r";

        // An event without a page name, as HasContent judges it, sends nothing; the freshly
        // allocated dictionary is simply discarded.
        if (!evt.pageName.HasContent())
        {
            return;
        }

        // SetParam returns the dictionary, so fixed key/value pairs (single-argument form) and
        // explicit key/value pairs can be chained in one expression.
        param.SetParam(Analytics.FeatureName.OnBoarding)
            .SetParam(Analytics.Page.Name.NAME, evt.pageName)
            .SetParam(Analytics.Page.Source.NAME, evt.pageSource)
            .SetParam(Analytics.Activity.Type.NAME, evt.activityType)
            .SetParam(Analytics.Activity.Step.NAME, evt.tutorialStep)
            .SetParam(Analytics.Activity.Name.Tutorial)
            .SetParam(ActivitySource);

        // The closing block used by most handlers adds the highest won level, the last played
        // level, the star and coin stock, the cohort id as a string, a literal server_version of
        // "1", and the market id. All are read from live managers when the event is processed, so
        // they describe the state at send time.
        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Sent when the start-match popup's info panel opens. The page name and activity type are
    /// fixed to pre-match, and the page and activity sources come from the event.
    /// </summary>
    private void ProcessMatchInfoOpenEvent(MatchInfoOpenEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "wmz0jq";
        param.SetParam(Analytics.FeatureName.PreMatch)
            .SetParam(Analytics.Page.Name.StartMatchPopup)
            .SetParam(Analytics.Page.Source.NAME, evt.pageSource)
            .SetParam(Analytics.Activity.Type.PreMatch)
            .SetParam(Analytics.Activity.Name.MatchInfoOpen)
            .SetParam(Analytics.Activity.Source.NAME, evt.activitySource);

        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Counterpart of ProcessMatchInfoOpenEvent for closing the panel. Only the token and the
    /// activity name differ; the parameters are the same.
    /// </summary>
    private void ProcessMatchInfoCloseEvent(MatchInfoCloseEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "j02u3p";
        param.SetParam(Analytics.FeatureName.PreMatch)
            .SetParam(Analytics.Page.Name.StartMatchPopup)
            .SetParam(Analytics.Page.Source.NAME, evt.pageSource)
            .SetParam(Analytics.Activity.Type.PreMatch)
            .SetParam(Analytics.Activity.Name.MatchInfoClose)
            .SetParam(Analytics.Activity.Source.NAME, evt.activitySource);

        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Reports a won match under DifficultyCore. The reward amount is recorded as a transaction
    /// source, and afterwards the "complete level" flag is evaluated for the level just played.
    /// </summary>
    private void ProcessResultWinEvent(ResultWinEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "fy7ndv";

        // Page number uses a fixed StarNumber pair rather than a value from the event, unlike the
        // lose and choice handlers.
        param.SetParam(Analytics.FeatureName.DifficultyCore);
        param.SetParam(Analytics.Page.Number.StarNumber);
        param.SetParam(Analytics.Page.Name.ResultWin);
        param.SetParam(Analytics.Page.Source.OnDemand);
        param.SetParam(Analytics.Activity.Type.EndMatch);
        param.SetParam(Analytics.Activity.Name.ResultWin);

        // The current level's round counters decide the activity step below, so this must be read
        // before anything changes them.
        LevelManager.LevelData data = levelManager.CurrentLevel();

        // The step is 1 when this was the first round played. Otherwise it is 3 if exactly one
        // round has been won, else 0. For example, roundPlayed 1 gives 1; roundPlayed 4 with
        // roundWon 1 gives 3; roundPlayed 4 with roundWon 2 gives 0.
        int step = data.roundPlayed == 1 ? 1 :
            data.roundWon == 1 ? 3 : 0;

        param.SetParam(Analytics.Activity.Step.NAME, step);
        param.SetParam(ActivitySource);
        // A win always records the amount as a transaction source, even when evt.amount is 0. Some
        // other handlers skip the transaction entirely on zero.
        param.SetParam(Analytics.Transaction.Source);
        param.SetParam(Analytics.Transaction.Amount, evt.amount);

        // matchId is sent here even when it is 0; the guard used by the shop and economy handlers
        // is not applied to match results.
        param.SetParam(Analytics.Match.Id, matchId);
        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        TrackAdjustEvent(eventNameHash, param);

        // Flag processing runs after the result event has been tracked and uses the same LevelData
        // snapshot, so it sees the level the win was reported for.
        ProcessFlagCompleteLevelEvents(data);
    }

    /// <summary>
    /// Reports a lost match. It mirrors the win handler but takes the page number from the event,
    /// uses a button page source, and uses a different step rule.
    /// </summary>
    private void ProcessResultLoseEvent(ResultLoseEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "t84pxj";

        param.SetParam(Analytics.FeatureName.DifficultyCore);
        param.SetParam(Analytics.Page.Number.NAME, evt.pageNumber);
        param.SetParam(Analytics.Page.Name.ResultLose);
        param.SetParam(Analytics.Page.Source.Button);
        param.SetParam(Analytics.Activity.Type.EndMatch);
        param.SetParam(Analytics.Activity.Name.ResultLose);

        LevelManager.LevelData data = levelManager.CurrentLevel();

        // The step is 1 for the first round played. Otherwise it is 2 when no round has been won
        // yet, else 0. For example, roundPlayed 3 with roundWon 0 gives 2, and roundPlayed 3 with
        // roundWon 1 gives 0.
        int step = data.roundPlayed == 1 ? 1 :
            data.roundWon == 0 ? 2 : 0;

        param.SetParam(Analytics.Activity.Step.NAME, step);
        param.SetParam(ActivitySource);
        param.SetParam(Analytics.Transaction.Source);
        param.SetParam(Analytics.Transaction.Amount, evt.amount);

        param.SetParam(Analytics.Match.Id, matchId);
        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Records the player's choice on the end-of-match screen. Page number, page name, page source
    /// and activity step are all passed through from the event, with no transaction fields.
    /// </summary>
    private void ProcessResultChoiceEvent(ResultChoiceEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "vzwcx1";

        param.SetParam(Analytics.FeatureName.DifficultyCore);
        param.SetParam(Analytics.Page.Number.NAME, evt.pageNumber);
        param.SetParam(Analytics.Page.Name.NAME, evt.pageName);
        param.SetParam(Analytics.Page.Source.NAME, evt.pageSource);
        param.SetParam(Analytics.Activity.Type.EndMatch);
        param.SetParam(Analytics.Activity.Step.NAME, evt.activityStep);
        param.SetParam(Analytics.Activity.Name.ResultChoices);
        param.SetParam(ActivitySource);
        param.SetParam(Analytics.Match.Id, matchId);
        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Sent when a match loads. The level number from the event becomes the activity step, and the
    /// activity source comes from the event rather than from challenge mode.
    /// </summary>
    private void ProcessLoadMatchEvent(LoadMatchEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "h01x9d";

        param.SetParam(Analytics.FeatureName.DifficultyCore)
            .SetParam(Analytics.Page.Number.NAME, evt.pageNumber)
            .SetParam(Analytics.Page.Name.Match)
            .SetParam(Analytics.Page.Source.OnDemand)
            .SetParam(Analytics.Activity.Type.PreMatch)
            .SetParam(Analytics.Activity.Step.NAME, evt.levelNumber)
            .SetParam(Analytics.Activity.Name.LoadMatch)
            .SetParam(Analytics.Activity.Source.NAME, evt.activitySource);

        // An entry cost is reported as a transaction sink only when non-zero, so free loads carry
        // neither the sink marker nor an amount.
        if (evt.amount != 0)
        {
            param.SetParam(Analytics.Transaction.Sink)
                .SetParam(Analytics.Transaction.Amount, evt.amount);
        }

        param.SetParam(Analytics.Match.Id, matchId);
        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Sent when the end-match action is activated in a match. The number of tableau cards left is
    /// reported as the activity step.
    /// </summary>
    private void ProcessEndMatchActivatedEvent(EndMatchActivatedEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "frvzrn";

        param.SetParam(Analytics.FeatureName.DifficultyCore)
            .SetParam(Analytics.Page.Name.Match)
            .SetParam(Analytics.Page.Source.Button)
            .SetParam(Analytics.Activity.Type.InMatch)
            .SetParam(Analytics.Activity.Step.NAME, evt.remainedTableauCards)
            .SetParam(Analytics.Activity.Name.EndMatchActivated)
            .SetParam(ActivitySource);

        param.SetParam(Analytics.Match.Id, matchId);
        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Reports a completed streak. The streak condition from the event serves as the activity step.
    /// </summary>
    private void ProcessStreakDoneEvent(StreakDoneEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "8q5t98";

        param.SetParam(Analytics.FeatureName.DifficultyCore)
            .SetParam(Analytics.Page.Name.Match)
            .SetParam(Analytics.Page.Source.Button)
            .SetParam(Analytics.Activity.Type.InMatch)
            .SetParam(Analytics.Activity.Step.NAME, evt.streakCondition)
            .SetParam(Analytics.Activity.Name.StreakDone)
            .SetParam(Analytics.Activity.Source.NAME, evt.activitySource);

        // A streak reward is logged as a transaction source only when the amount is non-zero; a
        // zero amount omits both the source marker and the amount.
        if (evt.amount != 0)
        {
            param.SetParam(Analytics.Transaction.Source)
                .SetParam(Analytics.Transaction.Amount, evt.amount);
        }

        param.SetParam(Analytics.Match.Id, matchId);
        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Sent when the player backs out of a match. The activity source comes from the event, and the
    /// step is derived from the current level's rounds.
    /// </summary>
    private void ProcessInMatchBackEvent(InMatchBackEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "wbbjlq";

        param.SetParam(Analytics.FeatureName.DifficultyCore)
            .SetParam(Analytics.Page.Name.Match)
            .SetParam(Analytics.Page.Source.Button)
            .SetParam(Analytics.Activity.Type.InMatch)
            .SetParam(Analytics.Activity.Name.InMatchBack)
            .SetParam(Analytics.Activity.Source.NAME, evt.activitySource);

        LevelManager.LevelData data = levelManager.CurrentLevel();

        // Uses the same rule as a loss: the first round gives 1, no rounds won so far gives 2,
        // anything else gives 0.
        int step = data.roundPlayed == 1 ? 1 :
            data.roundWon == 0 ? 2 : 0;

        param.SetParam(Analytics.Activity.Step.NAME, step);

        param.SetParam(Analytics.Match.Id, matchId);
        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Describes how the current match was configured, with fixed page, item and activity names.
    /// The level seed is reported as the page number, and a three-digit group code is reported as
    /// the activity step.
    /// </summary>
    private void ProcessMatchDifficultyConfigEvent(MatchDifficultyConfigEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "gtxr4h";

        param.SetParam(Analytics.FeatureName.DifficultyCore)
            .SetParam(Analytics.Page.Type.NAME, "difficulty_config")
            .SetParam(Analytics.Page.Name.NAME, "match_seed_number")
            .SetParam(Analytics.Page.Source.NAME, evt.pageSource)
            .SetParam(Analytics.Item.Type.NAME, "game_design_data")
            .SetParam(Analytics.Item.Level, evt.itemLvl)
            .SetParam(Analytics.Item.Name.NAME, "match_pre_design")
            .SetParam(Analytics.Activity.Type.EndMatch)
            .SetParam(Analytics.Activity.Name.NAME, "match_difficulty_config")
            .SetParam(ActivitySource);

        LevelManager.LevelData data = levelManager.CurrentLevel();
        // A new seed controller is created for each call, and the seed it derives from the current
        // level data goes into the page number slot.
        int seed = new LevelRandomSeedController().GetSeedForLevel(data);

        param.SetParam(Analytics.Page.Number.NAME, seed);

        // First digit of the group code: 1 when draw cards are linked, 2 when they are not.
        int hasRedLink = data.config.isDrawCardsLinked ? 1 : 2;
        // Second digit of the group code: 2 when the minimum linked tableau cards is 0, 1 when it
        // is above 2, and 0 for any other value (for example 1 or 2).
        int hasBlackLink = data.config.minLinkedCardsInTableau == 0 ? 2 : data.config.minLinkedCardsInTableau > 2 ? 1 : 0;

        DifficultyManager difficultyManager = ServiceLocator.Find<DifficultyManager>();

        // Compares the level's combined difficulty and unlinked factors with the global pair from
        // DifficultyManager. A negative result means this level sits below the global setting; a
        // positive one means above.
        float factor = data.config.difficultyFactor + data.config.unlinkedFactor -
                       (difficultyManager.globalDifficultyFactor + difficultyManager.globalUnlinkedFactor);

        // Third digit of the group code. Differences within 0.00001 of zero count as equal and
        // give 0; below zero gives 1; above gives 2. The tolerance keeps float rounding from
        // turning an equal setting into 1 or 2.
        int difficulty = Math.Abs(factor) < 0.00001 ? 0 :
                         factor < 0 ? 1 : 2;

        // Packs the three digits as hundreds, tens and units. For example, linked draw cards (1),
        // a minimum of 3 linked cards (1) and a factor of -0.2 (1) give 111; unlinked (2), a
        // minimum of 0 (2) and a factor of 0 give 220.
        int abTestGroup = hasRedLink * 100 + hasBlackLink * 10 + difficulty;

        param.SetParam(Analytics.Activity.Step.NAME, abTestGroup);

        param.SetParam(Analytics.Match.Id, matchId);
        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Sent when the app is minimized. The page name and activity type come from the event, so it
    /// can describe any screen, not just a match.
    /// </summary>
    private void ProcessAppMinimizeEvent(AppMinimizeEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "luh274";

        param.SetParam(Analytics.FeatureName.DifficultyCore)
            .SetParam(Analytics.Page.Name.NAME, evt.pageName)
            .SetParam(Analytics.Page.Source.Button)
            .SetParam(Analytics.Activity.Type.NAME, evt.activityType)
            .SetParam(ActivitySource);

        // A page number of 0 is treated as "none" and left out of the event.
        if (evt.pageNumber != 0)
        {
            param.SetParam(Analytics.Page.Number.NAME, evt.pageNumber);
        }

        param.SetParam(Analytics.Match.Id, matchId);
        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Reports a power-up use in a match, with item type, level and name from the event. The
    /// activity step and page number also come from the event.
    /// </summary>
    private void ProcessPowerUpEvent(PowerUpEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "9or75q";

        param.SetParam(Analytics.FeatureName.MoveEfficiency)
            .SetParam(Analytics.Page.Number.NAME, evt.pageNumber)
            .SetParam(Analytics.Page.Name.Match)
            .SetParam(Analytics.Page.Source.Button)
            .SetParam(Analytics.Item.Type.NAME, evt.itemType)
            .SetParam(Analytics.Item.Level, evt.itemLvl)
            .SetParam(Analytics.Item.Name.NAME, evt.itemName)
            .SetParam(Analytics.Activity.Type.InMatch)
            .SetParam(Analytics.Activity.Step.NAME, evt.activityStep)
            .SetParam(Analytics.Activity.Name.PowerUp)
            .SetParam(ActivitySource);

        // A paid power-up reports its cost as a transaction sink; when the amount is 0 no
        // transaction fields are sent.
        if (evt.amount != 0)
        {
            param.SetParam(Analytics.Transaction.Sink)
                .SetParam(Analytics.Transaction.Amount, evt.amount);
        }

        param.SetParam(Analytics.Match.Id, matchId);
        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Reports a failed move in a match, with the step taken from the event. No transaction or item
    /// fields are included.
    /// </summary>
    private void ProcessFailedMoveEvent(FailedMoveEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "fz7ocx";

        param.SetParam(Analytics.FeatureName.MoveEfficiency)
            .SetParam(Analytics.Page.Name.Match)
            .SetParam(Analytics.Page.Source.Button)
            .SetParam(Analytics.Activity.Type.InMatch)
            .SetParam(Analytics.Activity.Step.NAME, evt.activityStep)
            .SetParam(Analytics.Activity.Name.FailedMove)
            .SetParam(ActivitySource);

        param.SetParam(Analytics.Match.Id, matchId);
        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Reports a map harvest under Economy. The harvested amount is read from HarvestManager at
    /// send time rather than carried on the event.
    /// </summary>
    private void ProcessMapHarvestEvent(MapHarvestEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "fsze9i";

        // The page number is the mapPageNumber field, which stays at its default of 1 unless
        // external code assigns it.
        param.SetParam(Analytics.FeatureName.Economy)
            .SetParam(Analytics.Page.Number.NAME, mapPageNumber)
            .SetParam(Analytics.Page.Name.Map)
            .SetParam(Analytics.Page.Source.Button)
            .SetParam(Analytics.Activity.Type.Evolution)
            .SetParam(Analytics.Activity.Step.HarvestStep)
            .SetParam(Analytics.Activity.Name.MapHarvest)
            .SetParam(Analytics.Activity.Source.Meta);

        param.SetParam(Analytics.Transaction.Source);
        // The harvest amount is queried when the event is processed, so it reflects
        // HarvestManager's state at that moment.
        param.SetParam(Analytics.Transaction.Amount, ServiceLocator.Find<HarvestManager>().CurrentHarvestAmount());

        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());


        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Reports a purchase of an item that failed for lack of inventory. The item cost comes from
    /// the event, and a session counter is sent as the step.
    /// </summary>
    private void ProcessInventoryFailedEvent(InventoryFailedEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "3111xt";

        // The pre-increment happens while the parameters are built, so the first failure in a
        // session reports step 1, the second reports 2, and so on until Init zeroes the counter.
        param.SetParam(Analytics.FeatureName.Economy)
            .SetParam(Analytics.Item.Type.NAME, evt.itemType)
            .SetParam(Analytics.Item.Name.NAME, evt.itemName)
            .SetParam(Analytics.Item.Cost, evt.itemCost)
            .SetParam(Analytics.Activity.Type.MonetizationTrap)
            .SetParam(Analytics.Activity.Step.NAME, ++inventoryFailedFrequency)
            .SetParam(Analytics.Activity.Name.InventoryFailed)
            .SetParam(ActivitySource);

        // An item level of -1 means the item has no level, and the field is omitted.
        if (evt.itemLvl != -1)
        {
            param.SetParam(Analytics.Item.Level, evt.itemLvl);
        }

        // The match id is attached only during a match; 0 is taken to mean no match is in
        // progress.
        if (matchId != 0)
        {
            param.SetParam(Analytics.Match.Id, matchId);
        }

        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Reports a bonus grant under Economy. Only page source, activity source and fixed names are
    /// always present; the remaining fields depend on sentinels.
    /// </summary>
    private void ProcessBonusEvent(BonusEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "3t6zkl";

        param.SetParam(Analytics.FeatureName.Economy)
            .SetParam(Analytics.Page.Source.NAME, evt.pageSource)
            .SetParam(Analytics.Activity.Type.Evolution)
            .SetParam(Analytics.Activity.Name.Bonus)
            .SetParam(Analytics.Activity.Source.NAME, evt.activitySource);

        // The item name is omitted when it has no content.
        if (evt.itemName.HasContent())
        {
            param.SetParam(Analytics.Item.Name.NAME, evt.itemName);
        }

        // A step of -1 means "no step", and the field is omitted.
        if (evt.activityStep != -1)
        {
            param.SetParam(Analytics.Activity.Step.NAME, evt.activityStep);
        }

        // Only a non-zero bonus amount produces transaction fields.
        if (evt.amount != 0)
        {
            param.SetParam(Analytics.Transaction.Source)
                .SetParam(Analytics.Transaction.Amount, evt.amount);
        }

        if (matchId != 0)
        {
            param.SetParam(Analytics.Match.Id, matchId);
        }

        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Reports an invitation from the free coin page. The activity name is set with a literal key
    /// rather than a predefined pair, and the activity type comes from the event.
    /// </summary>
    private void ProcessInvitationEvent(InvitationEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "5xbf9r";

        param.SetParam(Analytics.FeatureName.Social)
            .SetParam(Analytics.Page.Name.FreeCoin)
            .SetParam(Analytics.Page.Source.Button)
            .SetParam(Analytics.Activity.Type.NAME, evt.activityType)
            .SetParam("activity_name", "invitation")
            .SetParam(Analytics.Activity.Source.Social);

        // An invitation reward is recorded only when the amount is non-zero.
        if (evt.amount != 0)
        {
            param.SetParam(Analytics.Transaction.Source)
                .SetParam(Analytics.Transaction.Amount, evt.amount);
        }

        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Reports a poll answered from the free coin page. Several fields use literal strings,
    /// including the page number, which here is a text value rather than a number.
    /// </summary>
    private void ProcessPollEvent(PollEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "vx06wb";

        param.SetParam(Analytics.FeatureName.Social)
            .SetParam(Analytics.Page.Number.NAME, "general_setting")
            .SetParam(Analytics.Page.Name.FreeCoin)
            .SetParam(Analytics.Page.Source.Button)
            .SetParam("activity_type", "feedback")
            .SetParam("activity_name", "poll")
            .SetParam(Analytics.Activity.Source.Social);

        // Unlike the invitation handler, the poll always adds transaction source and amount, even
        // when the amount is 0.
        param.SetParam(Analytics.Transaction.Source)
            .SetParam(Analytics.Transaction.Amount, evt.amount);

        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Sent when the rate-us prompt on the map is closed. It has no event-specific fields; only the
    /// token and the activity name set it apart from the confirm event.
    /// </summary>
    private void ProcessRateUsCloseEvent(RateUsCloseEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "nc5vkd";

        param.SetParam(Analytics.FeatureName.Social)
            .SetParam(Analytics.Page.Name.Map)
            .SetParam(Analytics.Page.Source.Button)
            .SetParam("activity_type", "feedback")
            .SetParam("activity_name", "rate_us_close")
            .SetParam(Analytics.Activity.Source.Social);

        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Sent when the rate-us prompt on the map is confirmed. It matches the close handler apart
    /// from its token and activity name.
    /// </summary>
    private void ProcessRateUsConfirmEvent(RateUsConfirmEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "qsmlio";

        param.SetParam(Analytics.FeatureName.Social)
            .SetParam(Analytics.Page.Name.Map)
            .SetParam(Analytics.Page.Source.Button)
            .SetParam("activity_type", "feedback")
            .SetParam("activity_name", "rate_us_confirm")
            .SetParam(Analytics.Activity.Source.Social);

        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Reports a failed store purchase under Shop, with the page and activity sources from the
    /// event. SKU details are appended after the shared context block.
    /// </summary>
    private void ProcessPurchaseFailedEvent(PurchaseFailedEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "iwno22";

        param.SetParam(Analytics.FeatureName.Shop)
            .SetParam(Analytics.Page.Number.NAME, evt.pageNumber)
            .SetParam(Analytics.Page.Name.NAME, evt.pageName)
            .SetParam(Analytics.Page.Source.NAME, evt.pageSource)
            .SetParam(Analytics.Activity.Type.MissingRevenue)
            .SetParam(Analytics.Activity.Name.PurchaseFailed)
            .SetParam(Analytics.Activity.Source.NAME, evt.activitySource);

        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());
        
        // The SKU block pairs five fixed currency labels with the matching amounts from the event,
        // slot by slot. Both purchase handlers use the same labels in the same order, so a change
        // must be made in both to keep the slots aligned.
        param.SetParam(Analytics.SKU.Name, evt.skuName);
        param.SetParam(Analytics.SKU.Type, evt.skuType);
        param.SetParam(Analytics.SKU.Price, evt.price);
        param.SetParam(Analytics.SKU.ExchangeRate, evt.exchangeRate);
        param.SetParam(Analytics.SKU.CurrencyItem1, "babacard");
        param.SetParam(Analytics.SKU.Currency1Amount, evt.babaCardAmount);
        param.SetParam(Analytics.SKU.CurrencyItem2, "more_card");
        param.SetParam(Analytics.SKU.Currency2Amount, evt.moreCardAmount);
        param.SetParam(Analytics.SKU.CurrencyItem3, "free_entry");
        param.SetParam(Analytics.SKU.Currency3Amount, evt.freeEntryAmount);
        param.SetParam(Analytics.SKU.CurrencyItem4, "undo_move");
        param.SetParam(Analytics.SKU.Currency4Amount, evt.undoMoveAmount);
        param.SetParam(Analytics.SKU.CurrencyItem5, "coin");
        param.SetParam(Analytics.SKU.Currency5Amount, evt.coinAmount);

        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Reports a shop opening. Page details and the activity source come from the event, and the
    /// session's open count is sent as the step.
    /// </summary>
    private void ProcessShopOpenEvent(ShopOpenEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "3rzjz2";

        // The pre-incremented shopOpenFrequency makes the first opening in a session step 1. The
        // count is not persisted, so it restarts after Init.
        param.SetParam(Analytics.FeatureName.Shop)
            .SetParam(Analytics.Page.Number.NAME, evt.pageNumber)
            .SetParam(Analytics.Page.Name.NAME, evt.pageName)
            .SetParam(Analytics.Page.Source.NAME, evt.pageSource)
            .SetParam(Analytics.Activity.Type.ConversionPersuasive)
            .SetParam(Analytics.Activity.Step.NAME, ++shopOpenFrequency)
            .SetParam(Analytics.Activity.Name.ShopOpen)
            .SetParam(Analytics.Activity.Source.NAME, evt.activitySource);

        // The match id is included only when a match is in progress (non-zero).
        if (matchId != 0)
        {
            param.SetParam(Analytics.Match.Id, matchId);
        }

        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Reports a successful purchase. It adds a transaction source, a first-purchase marker,
    /// revenue, the store token and the SKU breakdown. It is the only handler that sends real-money
    /// revenue, and it then triggers the one-time first-purchase flag.
    /// </summary>
    private void ProcessPurchaseSuccessEvent(PurchaseSuccessEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "n2m633";

        param.SetParam(Analytics.FeatureName.Shop)
            .SetParam(Analytics.Page.Number.NAME, evt.pageNumber)
            .SetParam(Analytics.Page.Name.NAME, evt.pageName)
            .SetParam(Analytics.Page.Source.NAME, evt.pageSource)
            .SetParam(Analytics.Activity.Type.Revenue)
            .SetParam(Analytics.Activity.Name.PurchaseSuccess)
            .SetParam(Analytics.Activity.Source.NAME, evt.activitySource);

        // The purchase is recorded as a transaction source with the event amount, whatever its
        // value.
        param.SetParam(Analytics.Transaction.Source);
        param.SetParam(Analytics.Transaction.Amount, evt.amount);

        if (matchId != 0)
        {
            param.SetParam(Analytics.Match.Id, matchId);
        }

        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        // A persistent purchase count is stored in PlayerPrefs under this event's token. It is
        // independent of the session counters and survives restarts for as long as PlayerPrefs
        // keeps it.
        int playerPrefsPurchasedCount = PlayerPrefs.GetInt(eventNameHash, 0);
        // Flag.First is 1 only when no purchase has been counted yet. For example, a stored count
        // of 0 gives 1, and the count becomes 1; the next purchase reads 1, sends 0, and stores 2.
        param.SetParam(Analytics.Flag.First, playerPrefsPurchasedCount == 0 ? 1 : 0);
        // The count is incremented before tracking, so it advances even though the event is handed
        // to Adjust afterwards.
        PlayerPrefs.SetInt(eventNameHash, playerPrefsPurchasedCount + 1);

        // The price is sent twice: once as a revenue parameter here, and again as the Adjust
        // revenue amount in TrackPurchaseAdjustEvent.
        param.SetParam(Analytics.Revenue.NAME, evt.price);
        // The store token travels as the revenue detail parameter, converted to a string like
        // every other value.
        param.SetParam(Analytics.Revenue.Detail, evt.storeToken);

        param.SetParam(Analytics.SKU.Name, evt.skuName);
        param.SetParam(Analytics.SKU.Type, evt.skuType);
        param.SetParam(Analytics.SKU.Price, evt.price);
        param.SetParam(Analytics.SKU.ExchangeRate, evt.exchangeRate);
        param.SetParam(Analytics.SKU.CurrencyItem1, "babacard");
        param.SetParam(Analytics.SKU.Currency1Amount, evt.babaCardAmount);
        param.SetParam(Analytics.SKU.CurrencyItem2, "more_card");
        param.SetParam(Analytics.SKU.Currency2Amount, evt.moreCardAmount);
        param.SetParam(Analytics.SKU.CurrencyItem3, "free_entry");
        param.SetParam(Analytics.SKU.Currency3Amount, evt.freeEntryAmount);
        param.SetParam(Analytics.SKU.CurrencyItem4, "undo_move");
        param.SetParam(Analytics.SKU.Currency4Amount, evt.undoMoveAmount);
        param.SetParam(Analytics.SKU.CurrencyItem5, "coin");
        param.SetParam(Analytics.SKU.Currency5Amount, evt.coinAmount);

        // Uses the revenue-aware tracker, which attaches evt.price as USD revenue to the Adjust
        // event.
        TrackPurchaseAdjustEvent(eventNameHash, param, evt.price);
        // Runs after the purchase event is tracked; it sends its own flag only on the first call
        // per device.
        ProcessFlagFirstPurchaseDone(evt);
    }

    /// <summary>
    /// Sends the one-time "complete level N" flag for a won level if N qualifies. N is the level's
    /// global item level, built from its chunk offset plus its index within the chunk.
    /// </summary>
    private void ProcessFlagCompleteLevelEvents(LevelManager.LevelData levelData)
    {
        // The chunk is looked up by the level's ChunkId, and only its config's offset is used.
        ChunkConfig chunkConfig = chunkManager.GetChunkDataById(levelData.ChunkId).config;

        // For example, a chunk offset of 20 and a level index of 5 give item level 25.
        int itemLvl = chunkConfig.chunkOffset + levelData.Index;

        // Qualifying levels are 1 to 30, plus multiples of 5 up to 100. For example, 25 and 45
        // qualify, while 31 (not a multiple of 5) and 105 (above 100) do not.
        bool inFlagRange = (itemLvl <= 30 || itemLvl % 5 == 0) && itemLvl <= 100;

        if (!inFlagRange)
        {
            return;
        }

        Dictionary<string, object> param = EmptyParams();
        // The range check above guarantees that exactly one of the two branches below assigns a
        // token from the tables.
        string eventNameHash = string.Empty;

        // Levels up to 30 index the first table directly.
        if (itemLvl <= 30)
        {
            eventNameHash = FLAG_COMPLETE_LVL[itemLvl - 1];
        }
        else if (itemLvl % 5 == 0)
        {
            // Beyond 30, only multiples of 5 remain. For example, 45 / 5 - 7 = 2 selects the third
            // token of the second table.
            eventNameHash = FLAG_COMPLETE_LVL_5[itemLvl / 5 - 7];
        }

        // Each level's flag is sent once per device: the PlayerPrefs entry named by its token
        // blocks later wins of the same level.
        if (IsEventSent(eventNameHash))
        {
            return;
        }

        // The readable flag name carries the level number, for example complete_level25.
        string flagNameStr = $"complete_level{itemLvl}";

        param.SetParam(Analytics.FeatureName.Flag)
            .SetParam(Analytics.Flag.Type.Progress)
            .SetParam(Analytics.Flag.Name.NAME, flagNameStr);

        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        // The entry is marked as sent before the event is passed to Adjust; IsEventSent reads this
        // entry on every later win.
        SetEventFlag(eventNameHash);
        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Reports a chunk opening under MetaProgress, with page type, page number and step from the
    /// event. The page and activity sources are fixed.
    /// </summary>
    private void ProcessChunkOpenEvent(ChunkOpenEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "e7efy9";

        param.SetParam(Analytics.FeatureName.MetaProgress)
            .SetParam(Analytics.Page.Type.NAME, evt.pageType)
            .SetParam(Analytics.Page.Number.NAME, evt.pageNumber)
            .SetParam(Analytics.Page.Name.Chunk)
            .SetParam(Analytics.Page.Source.Button)
            .SetParam(Analytics.Activity.Type.Evolution)
            .SetParam(Analytics.Activity.Step.NAME, evt.activityStep)
            .SetParam(Analytics.Activity.Name.ChunkOpen)
            .SetParam(Analytics.Activity.Source.Meta);

        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Reports a chunk unlock. It matches the chunk-open handler except for an on-demand page
    /// source, its own token and its activity name.
    /// </summary>
    private void ProcessChunkUnlockEvent(ChunkUnlockEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "nvmkjc";

        param.SetParam(Analytics.FeatureName.MetaProgress)
            .SetParam(Analytics.Page.Type.NAME, evt.pageType)
            .SetParam(Analytics.Page.Number.NAME, evt.pageNumber)
            .SetParam(Analytics.Page.Name.Chunk)
            .SetParam(Analytics.Page.Source.OnDemand)
            .SetParam(Analytics.Activity.Type.Evolution)
            .SetParam(Analytics.Activity.Step.NAME, evt.activityStep)
            .SetParam(Analytics.Activity.Name.ChunkUnlock)
            .SetParam(Analytics.Activity.Source.Meta);

        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Reports the map opening. The page type, number and source come from the event, and no
    /// activity step is sent.
    /// </summary>
    private void ProcessMapOpenEvent(MapOpenEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "i3gftb";

        param.SetParam(Analytics.FeatureName.MetaProgress)
            .SetParam(Analytics.Page.Type.NAME, evt.pageType)
            .SetParam(Analytics.Page.Number.NAME, evt.pageNumber)
            .SetParam(Analytics.Page.Name.Map)
            .SetParam(Analytics.Page.Source.NAME, evt.pageSource)
            .SetParam(Analytics.Activity.Type.Evolution)
            .SetParam(Analytics.Activity.Name.MapOpen)
            .SetParam(Analytics.Activity.Source.Meta);

        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Reports a story dialogue being shown under OnBoarding, with page and step from the event and
    /// an on-demand page source.
    /// </summary>
    private void ProcessStoryDialogueLoadEvent(StoryDialogueLoadEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "1q44lk";


        param.SetParam(Analytics.FeatureName.OnBoarding)
            .SetParam(Analytics.Page.Number.NAME, evt.pageNumber)
            .SetParam(Analytics.Page.Name.NAME, evt.pageName)
            .SetParam(Analytics.Page.Source.OnDemand)
            .SetParam(Analytics.Activity.Type.Skipable)
            .SetParam(Analytics.Activity.Step.NAME, evt.activityStep)
            .SetParam(Analytics.Activity.Name.StoryDialogueLoad)
            .SetParam(Analytics.Activity.Source.Meta);

        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Reports a skipped story dialogue. It differs from the load handler in its button page
    /// source, token and activity name.
    /// </summary>
    private void ProcessStoryDialogueSkipEvent(StoryDialogueSkipEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "fk09o4";


        param.SetParam(Analytics.FeatureName.OnBoarding)
            .SetParam(Analytics.Page.Number.NAME, evt.pageNumber)
            .SetParam(Analytics.Page.Name.NAME, evt.pageName)
            .SetParam(Analytics.Page.Source.Button)
            .SetParam(Analytics.Activity.Type.Skipable)
            .SetParam(Analytics.Activity.Step.NAME, evt.activityStep)
            .SetParam(Analytics.Activity.Name.StoryDialogueSkip)
            .SetParam(Analytics.Activity.Source.Meta);

        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Reports a rewarded ad becoming ready. The page number is fixed at 1, and the ad network name
    /// is sent as the activity source.
    /// </summary>
    private void ProcessAdReadyEvent(AdReadyEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "v17zks";

        param.SetParam(Analytics.FeatureName.Advertisement)
            .SetParam(Analytics.Page.Number.NAME, 1)
            .SetParam(Analytics.Page.Name.FreeCoin)
            .SetParam(Analytics.Page.Source.OnDemand)
            .SetParam(Analytics.Activity.Type.ConversionPersuasive)
            .SetParam(Analytics.Activity.Step.AdRewarded)
            .SetParam(Analytics.Activity.Name.AdReady)
            .SetParam(Analytics.Activity.Source.NAME, evt.networkName);

        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Reports a rewarded ad request. It matches the ready event apart from a button page source,
    /// its token and its activity name.
    /// </summary>
    private void ProcessAdRequestEvent(AdRequestEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "w3627t";

        param.SetParam(Analytics.FeatureName.Advertisement)
            .SetParam(Analytics.Page.Number.NAME, 1)
            .SetParam(Analytics.Page.Name.FreeCoin)
            .SetParam(Analytics.Page.Source.Button)
            .SetParam(Analytics.Activity.Type.ConversionPersuasive)
            .SetParam(Analytics.Activity.Step.AdRewarded)
            .SetParam(Analytics.Activity.Name.AdRequest)
            .SetParam(Analytics.Activity.Source.NAME, evt.networkName);

        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Reports a fully watched rewarded ad. It is the only ad event that carries a transaction: the
    /// reward amount as a source.
    /// </summary>
    private void ProcessAdCompleteEvent(AdCompleteEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "87wv2x";

        param.SetParam(Analytics.FeatureName.Advertisement)
            .SetParam(Analytics.Page.Number.NAME, 1)
            .SetParam(Analytics.Page.Name.FreeCoin)
            .SetParam(Analytics.Page.Source.OnDemand)
            .SetParam(Analytics.Activity.Type.ConversionPersuasive)
            .SetParam(Analytics.Activity.Step.AdRewarded)
            .SetParam(Analytics.Activity.Name.AdComplete)
            .SetParam(Analytics.Activity.Source.NAME, evt.networkName);

        // The reward is recorded as a transaction source whatever the amount, including 0.
        param.SetParam(Analytics.Transaction.Source);
        param.SetParam(Analytics.Transaction.Amount, evt.amount);

        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Reports an ad that was not watched to the end. No transaction fields are sent.
    /// </summary>
    private void ProcessAdInCompleteEvent(AdIncompleteEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "l549fz";

        param.SetParam(Analytics.FeatureName.Advertisement)
            .SetParam(Analytics.Page.Number.NAME, 1)
            .SetParam(Analytics.Page.Name.FreeCoin)
            .SetParam(Analytics.Page.Source.OnDemand)
            .SetParam(Analytics.Activity.Type.ConversionPersuasive)
            .SetParam(Analytics.Activity.Step.AdRewarded)
            .SetParam(Analytics.Activity.Name.AdInComplete)
            .SetParam(Analytics.Activity.Source.NAME, evt.networkName);

        param.SetParam(Analytics.Player.Level, levelManager.MaxWonLevel());
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Sends the onboarding "first load" flag once per device. The check comes before any
    /// parameters are set, so repeat calls return at once.
    /// </summary>
    private void ProcessFirstLoadEvent(FirstLoadEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "i1l37k";

        if (IsEventSent(eventNameHash))
        {
            return;
        }

        // Flag amount is a fixed -1 for every onboarding and monetization flag here.
        param.SetParam(Analytics.FeatureName.Flag)
            .SetParam(Analytics.Flag.Type.Onboarding)
            .SetParam(Analytics.Flag.Name.FirstLoad)
            .SetParam(Analytics.Flag.Amount, -1);

        // Flag events leave out Player.Level, but still carry the rest of the shared context
        // block.
        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        // Marked before tracking, so any later call finds the entry set and returns early.
        SetEventFlag(eventNameHash);
        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Sends the "tutorial start" flag once, and only for tutorial id "1"; any other id returns
    /// without marking, so a later "1" can still send it.
    /// </summary>
    private void ProcessTutorialStartEvent(TutorialStartEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "ychsf7";

        // Short-circuit order means the PlayerPrefs check runs first. Either an existing entry or
        // a different tutorial id is enough to skip.
        if (IsEventSent(eventNameHash) || evt.tutorialId != "1")
        {
            return;
        }

        param.SetParam(Analytics.FeatureName.Flag)
            .SetParam(Analytics.Flag.Type.Onboarding)
            .SetParam(Analytics.Flag.Name.TutorialStart)
            .SetParam(Analytics.Flag.Amount, -1);

        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        SetEventFlag(eventNameHash);
        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Sends the "tutorial finish" flag once, and only for tutorial id "4"; other ids leave the
    /// entry unset.
    /// </summary>
    private void ProcessTutorialFinishEvent(TutorialFinishEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "mm4cat";

        if (IsEventSent(eventNameHash) || evt.tutorialId != "4")
        {
            return;
        }

        param.SetParam(Analytics.FeatureName.Flag)
            .SetParam(Analytics.Flag.Type.Onboarding)
            .SetParam(Analytics.Flag.Name.TutorialFinish)
            .SetParam(Analytics.Flag.Amount, -1);

        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        SetEventFlag(eventNameHash);
        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Sends the monetization "first purchase" flag once per device. The highest won level at that
    /// moment is recorded as the flag step.
    /// </summary>
    private void ProcessFlagFirstPurchaseDone(PurchaseSuccessEvent evt)
    {
        Dictionary<string, object> param = EmptyParams();
        string eventNameHash = "it0ev3";

        // This PlayerPrefs entry is separate from the purchase count kept by
        // ProcessPurchaseSuccessEvent. Each keeps its own key and meaning.
        if (IsEventSent(eventNameHash))
        {
            return;
        }

        param.SetParam(Analytics.FeatureName.Flag)
            .SetParam(Analytics.Flag.Type.Monetization)
            .SetParam(Analytics.Flag.Name.FirstPurchase)
            .SetParam(Analytics.Flag.Amount, -1)
            .SetParam(Analytics.Flag.Step, levelManager.MaxWonLevel());

        param.SetParam(Analytics.State.Level, levelManager.LastPlayedLevel());
        param.SetParam(Analytics.Currency.StarInventory, levelManager.StarInventory());
        param.SetParam(Analytics.Currency.CoinInventory, inventory.GetStockNumber(new ConsumableCoin()));
        param.SetParam(Analytics.Cohort.Version, ServiceLocator.Find<UserCohortAssignmentManager>()
            .AssignedCohortId().ToString());
        param.SetParam("server_version", "1");
        param.SetParam(Analytics.Market.Id, ServiceLocator.Find<Market>().MarketId());

        SetEventFlag(eventNameHash);
        TrackAdjustEvent(eventNameHash, param);
    }

    /// <summary>
    /// Each handler gets a fresh dictionary, so parameters never carry over from one event to the
    /// next.
    /// </summary>
    private Dictionary<string, object> EmptyParams()
    {
        return new Dictionary<string, object>();
    }

    /// <summary>
    /// Builds an Adjust event from the token and copies every non-null parameter as a partner
    /// parameter, converting values with ToString. It then submits the event through the Adjust
    /// SDK.
    /// </summary>
    private void TrackAdjustEvent(string eventName, Dictionary<string, object> dict)
    {
        var adjEvent = new com.adjust.sdk.AdjustEvent(eventName);

        foreach (KeyValuePair<string, object> entry in dict)
        {
            // Null values are skipped rather than sent, so a missing optional field simply does
            // not appear on the event.
            if (entry.Value != null)
            {
                // Every value is flattened to a string. Numbers and enums arrive at Adjust in
                // their default ToString form, using the current culture where that matters.
                adjEvent.addPartnerParameter(entry.Key, entry.Value.ToString());
            }
        }

        com.adjust.sdk.Adjust.trackEvent(adjEvent);
    }

    /// <summary>
    /// Same copying as TrackAdjustEvent, but it also attaches revenue before submitting. It is used
    /// only for successful purchases.
    /// </summary>
    private void TrackPurchaseAdjustEvent(string eventName, Dictionary<string, object> dict, double realMoney)
    {
        var adjEvent = new com.adjust.sdk.AdjustEvent(eventName);
        foreach (KeyValuePair<string, object> entry in dict)
        {
            if (entry.Value != null)
            {
                adjEvent.addPartnerParameter(entry.Key, entry.Value.ToString());
            }
        }

        // The revenue amount is always labelled USD, whatever currency the price was quoted in.
        adjEvent.setRevenue(realMoney, "USD");
        com.adjust.sdk.Adjust.trackEvent(adjEvent);
    }

    /// <summary>
    /// Called from outside at match start. Every later match-related event carries this id until
    /// ResetMatchId is called.
    /// </summary>
    public void SetMatchId(long matchId)
    {
        this.matchId = matchId;
    }

    /// <summary>
    /// Setting the id back to 0 makes the guarded handlers (economy, shop) omit it, while match
    /// handlers would send 0.
    /// </summary>
    public void ResetMatchId()
    {
        matchId = 0;
    }

    /// <summary>
    /// Switches ActivitySource to the challenge value for all later events, until ResetIsChallenge
    /// is called.
    /// </summary>
    public void SetIsChallenge()
    {
        isChallenge = true;
    }

    public void ResetIsChallenge()
    {
        isChallenge = false;
    }

    /// <summary>
    /// Returns the fixed activity-source pair chosen by isChallenge, evaluated each time a handler
    /// adds it.
    /// </summary>
    KeyValuePair<string, object> ActivitySource
    {
        get
        {
            return isChallenge ?
                Analytics.Activity.Source.CoreChallenge :
                Analytics.Activity.Source.CoreCampaign;
        }
    }

    /// <summary>
    /// A flag counts as sent only when its PlayerPrefs entry equals exactly 1; a missing key reads
    /// as the default 0.
    /// </summary>
    private bool IsEventSent(string key)
    {
        return PlayerPrefs.GetInt(key, 0) == 1;
    }

    /// <summary>
    /// Writes 1 under the token key. IsEventSent treats that value as "already sent" on later
    /// checks.
    /// </summary>
    private void SetEventFlag(string key)
    {
        PlayerPrefs.SetInt(key, 1);
    }

    /// <summary>
    /// Reports offline only when Unity says the network is not reachable at all; any reachable
    /// state counts as online for the filter in ProcessEvent.
    /// </summary>
    private bool IsOffline()
    {
        return Application.internetReachability == NetworkReachability.NotReachable;
    }

    /// <summary>
    /// Adds an exact event type to the offline filter. Adding the same type twice has no extra
    /// effect, because the backing set ignores duplicates.
    /// </summary>
    public void AddEventsThatShouldNotBeCalledWhenOffline(Type eventType)
    {
        eventsShouldNotBeCalledWhenOffline.Add(eventType);
    }
}
