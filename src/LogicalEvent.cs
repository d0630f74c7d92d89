/*
 * Analytics event types with no behaviour: each constructor copies its arguments into public
 * fields. The classes are grouped under category bases such as economy, flag, meta progress, move
 * efficiency, onboarding, pre-match, shop, social and story dialogue. Game code builds instances
 * and hands them to the event manager's Propagate, as the shop item configs do. Most fields are
 * plain and writable; the tutorial event's fields are readonly.
 */
using Norbevex.Foundation.Base;

/// <summary>
/// Carries a streak condition, an activity source and an amount; this and the next three events
/// share the difficulty-core base.
/// </summary>
public class StreakDoneEvent : DifficultyCoreAnalyticEvents
{
    public int streakCondition;
    public string activitySource;
    public int amount;

    public StreakDoneEvent(int streakCondition, string activitySource, int amount)
    {
        this.streakCondition = streakCondition;
        this.activitySource = activitySource;
        this.amount = amount;
    }
}

/// <summary>
/// Holds only an activity source and an amount, both set by the constructor.
/// </summary>
public class InMatchBackEvent : DifficultyCoreAnalyticEvents
{
    public string activitySource;
    public int amount;

    public InMatchBackEvent(string activitySource, int amount)
    {
        this.activitySource = activitySource;
        this.amount = amount;
    }
}

/// <summary>
/// Pairs a page source with an item level.
/// </summary>
public class MatchDifficultyConfigEvent : DifficultyCoreAnalyticEvents
{
    public string pageSource;
    public int itemLvl;

    public MatchDifficultyConfigEvent(string pageSource, int itemLvl)
    {
        this.pageSource = pageSource;
        this.itemLvl = itemLvl;
    }
}

/// <summary>
/// Carries a page number, a page name and an activity type.
/// </summary>
public class AppMinimizeEvent : DifficultyCoreAnalyticEvents
{
    public int pageNumber;
    public string pageName;
    public string activityType;

    public AppMinimizeEvent(int pageNumber, string pageName, string activityType)
    {
        this.pageNumber = pageNumber;
        this.pageName = pageName;
        this.activityType = activityType;
    }
}

/// <summary>
/// Economy category base; its constructor adds nothing beyond the base call.
/// </summary>
public class EconomyAnalyticEvents : AnalyticEvents
{
    public EconomyAnalyticEvents() : base()
    {
    }
}

/// <summary>
/// Carries only an event id string.
/// </summary>
public class MapHarvestEvent : EconomyAnalyticEvents
{
    public string eventId;

    public MapHarvestEvent(string eventId) : base()
    {
        this.eventId = eventId;
    }
}


/// <summary>
/// Describes an item by type, level, name and cost; the constructor sets all four together.
/// </summary>
public class InventoryFailedEvent : EconomyAnalyticEvents
{
    public string itemType;
    public int itemLvl;
    public string itemName;
    public int itemCost;

    public InventoryFailedEvent(string itemType, int itemLvl, string itemName, int itemCost)
    {
        this.itemType = itemType;
        this.itemLvl = itemLvl;
        this.itemName = itemName;
        this.itemCost = itemCost;
    }
}

public class BonusEvent : EconomyAnalyticEvents
{
    public string pageSource;
    public string itemName;
    public int activityStep;
    public string activitySource;
    public int amount;

    /// <summary>
    /// amount is optional and defaults to 0; the shop configs leave it out and pass an activity
    /// step of 1.
    /// </summary>
    public BonusEvent(string pageSource, string itemName, int activityStep, string activitySource, int amount = 0)
    {
        this.pageSource = pageSource;
        this.itemName = itemName;
        this.activityStep = activityStep;
        this.activitySource = activitySource;
        this.amount = amount;
    }
}

public class FlagAnalyticEvents : AnalyticEvents
{
    public FlagAnalyticEvents() : base()
    {
    }
}

/// <summary>
/// Carries no fields; its type alone tells it apart.
/// </summary>
public class FirstLoadEvent : FlagAnalyticEvents
{
    public FirstLoadEvent() : base()
    {
    }
}


/// <summary>
/// The start and finish events share one field, the tutorial id, and differ only in type.
/// </summary>
public class TutorialStartEvent : FlagAnalyticEvents
{
    public string tutorialId;

    public TutorialStartEvent(string tutorialId) : base()
    {
        this.tutorialId = tutorialId;
    }
}


public class TutorialFinishEvent : FlagAnalyticEvents
{
    public string tutorialId;

    public TutorialFinishEvent(string tutorialId) : base()
    {
        this.tutorialId = tutorialId;
    }
}


public class MetaProgressAnalyticEvents : AnalyticEvents
{
    public MetaProgressAnalyticEvents() : base()
    {
    }
}

/// <summary>
/// The open and unlock chunk events have identical fields, page type, page number and activity
/// step; only the class tells them apart.
/// </summary>
public class ChunkOpenEvent : MetaProgressAnalyticEvents
{
    public string pageType;
    public int pageNumber;
    public int activityStep;

    public ChunkOpenEvent(string pageType, int pageNumber, int activityStep)
    {
        this.pageType = pageType;
        this.pageNumber = pageNumber;
        this.activityStep = activityStep;
    }
}

public class ChunkUnlockEvent : MetaProgressAnalyticEvents
{
    public string pageType;
    public int pageNumber;
    public int activityStep;

    public ChunkUnlockEvent(string pageType, int pageNumber, int activityStep)
    {
        this.pageType = pageType;
        this.pageNumber = pageNumber;
        this.activityStep = activityStep;
    }
}
/// <summary>
/// Like the chunk events, except the third field is a page source string instead of a step.
/// </summary>
public class MapOpenEvent : MetaProgressAnalyticEvents
{
    public string pageType;
    public int pageNumber;
    public string pageSource;

    public MapOpenEvent(string pageType, int pageNumber, string pageSource)
    {
        this.pageType = pageType;
        this.pageNumber = pageNumber;
        this.pageSource = pageSource;
    }
}
    
/// <summary>
/// Derives straight from AnalyticEvents rather than a category base, so a check for any category
/// base type does not match it.
/// </summary>
public class MapHouseFinishEvent : AnalyticEvents
{
    public int chunkId;

    public MapHouseFinishEvent(int chunkId) : base()
    {
        this.chunkId = chunkId;
    }
}

public class MoveEfficiencyAnalyticEvents : AnalyticEvents
{
    public MoveEfficiencyAnalyticEvents() : base()
    {
    }
}

/// <summary>
/// All six values are required constructor arguments; none has a default.
/// </summary>
public class PowerUpEvent : MoveEfficiencyAnalyticEvents
{
    public int pageNumber;
    public string itemType;
    public int itemLvl;
    public string itemName;
    public int activityStep;
    public int amount;

    public PowerUpEvent(int pageNumber, string itemType, int itemLvl, string itemName, int activityStep, int amount)
    {
        this.pageNumber = pageNumber;
        this.itemType = itemType;
        this.itemLvl = itemLvl;
        this.itemName = itemName;
        this.activityStep = activityStep;
        this.amount = amount;
    }
}

/// <summary>
/// The constructor sets only the activity step; itemCost stays 0 and card stays null unless they
/// are assigned after construction.
/// </summary>
public class FailedMoveEvent : MoveEfficiencyAnalyticEvents
{
    public int itemCost;
    public Card card;
    public int activityStep;

    public FailedMoveEvent(int activityStep) : base()
    {
        this.activityStep = activityStep;
    }
}

public class OnBoardingAnalyticEvents : AnalyticEvents
{
    public OnBoardingAnalyticEvents() : base()
    {
    }
}


/// <summary>
/// Its fields are readonly, so unlike the other events they cannot change after construction.
/// </summary>
public class TutorialEvent : OnBoardingAnalyticEvents
{
    public readonly int tutorialStep;
    public readonly string pageName;
    public readonly string pageSource;
    public readonly string activityType;

    public TutorialEvent(int tutorialStep, string pageName, string pageSource, string activityType) : base()
    {
        this.tutorialStep = tutorialStep;
        this.pageName = pageName;
        this.pageSource = pageSource;
        this.activityType = activityType;
    }
}

/// <summary>
/// Unlike the other category bases, this pre-match base takes and stores a level id; both
/// match-info events forward it through base(levelId).
/// </summary>
public class PreMatchAnalyticEvents : AnalyticEvents
{
    public int levelId;
    public PreMatchAnalyticEvents(int levelId) : base()
    {
        this.levelId = levelId;
    }
}

public class MatchInfoOpenEvent : PreMatchAnalyticEvents
{
    public string pageSource;
    public string activitySource;

    public MatchInfoOpenEvent(int levelId, string pageSource, string activitySource) : base(levelId)
    {
        this.pageSource = pageSource;
        this.activitySource = activitySource;
    }
}


/// <summary>
/// Same fields as the open event; the two differ only by type.
/// </summary>
public class MatchInfoCloseEvent : PreMatchAnalyticEvents
{
    public string pageSource;
    public string activitySource;

    public MatchInfoCloseEvent(int levelId, string pageSource, string activitySource) : base(levelId)
    {
        this.pageSource = pageSource;
        this.activitySource = activitySource;
    }
}

/// <summary>
/// Shop category base for the purchase and shop-open events below.
/// </summary>
public class ShopAnalyticEvents : AnalyticEvents
{
    public ShopAnalyticEvents() : base()
    {
    }
}

/// <summary>
/// Many fields are typed object, so callers may pass numbers or strings, and an int passed in is
/// boxed. The shop item configs fill amount and coinAmount with the same coin reward, skuType with
/// "bundle" and exchangeRate with 10000.
/// </summary>
public class PurchaseFailedEvent : ShopAnalyticEvents
{
    public string pageType;
    public object pageNumber;
    public object pageName;
    public string pageSource;
    public string activitySource;
    public string skuName;
    public string eventId;
    public object amount;
    public object skuType;
    public float price;
    public object exchangeRate;
    public object babaCardAmount;
    public object moreCardAmount;
    public object freeEntryAmount;
    public object undoMoveAmount;
    public object coinAmount;

    public PurchaseFailedEvent(string pageType, object pageNumber, object pageName, string pageSource,
        string activitySource, string skuName, string eventId, object amount, object skuType, float price,
        object exchangeRate, object babaCardAmount, object moreCardAmount, object freeEntryAmount,
        object undoMoveAmount, object coinAmount)
    {
        this.pageType = pageType;
        this.pageNumber = pageNumber;
        this.pageName = pageName;
        this.pageSource = pageSource;
        this.activitySource = activitySource;
        this.skuName = skuName;
        this.eventId = eventId;
        this.amount = amount;
        this.skuType = skuType;
        this.price = price;
        this.exchangeRate = exchangeRate;
        this.babaCardAmount = babaCardAmount;
        this.moreCardAmount = moreCardAmount;
        this.freeEntryAmount = freeEntryAmount;
        this.undoMoveAmount = undoMoveAmount;
        this.coinAmount = coinAmount;
    }
}

/// <summary>
/// Same layout as the failed event plus a store token, placed right after eventId in the
/// constructor, so every later argument sits one position further on.
/// </summary>
public class PurchaseSuccessEvent : ShopAnalyticEvents
{
    public string pageType;
    public object pageNumber;
    public object pageName;
    public string pageSource;
    public string activitySource;
    public string skuName;
    public string eventId;
    public string storeToken;
    public object amount;
    public object skuType;
    public float price;
    public object exchangeRate;
    public object babaCardAmount;
    public object moreCardAmount;
    public object freeEntryAmount;
    public object undoMoveAmount;
    public object coinAmount;

    public PurchaseSuccessEvent(string pageType, object pageNumber, object pageName, string pageSource,
        string activitySource, string skuName, string eventId, string storeToken, object amount, object skuType,
        float price, object exchangeRate, object babaCardAmount, object moreCardAmount, object freeEntryAmount,
        object undoMoveAmount, object coinAmount)
    {
        this.pageType = pageType;
        this.pageNumber = pageNumber;
        this.pageName = pageName;
        this.pageSource = pageSource;
        this.activitySource = activitySource;
        this.skuName = skuName;
        this.eventId = eventId;
        this.storeToken = storeToken;
        this.amount = amount;
        this.skuType = skuType;
        this.price = price;
        this.exchangeRate = exchangeRate;
        this.babaCardAmount = babaCardAmount;
        this.moreCardAmount = moreCardAmount;
        this.freeEntryAmount = freeEntryAmount;
        this.undoMoveAmount = undoMoveAmount;
        this.coinAmount = coinAmount;
    }
}

/// <summary>
/// Its page number, page name, page source and activity source are all strongly typed, unlike the
/// object fields of the purchase events.
/// </summary>
public class ShopOpenEvent : ShopAnalyticEvents
{
    public int pageNumber;
    public string pageName;
    public string pageSource;
    public string activitySource;

    public ShopOpenEvent(int pageNumber, string pageName, string pageSource, string activitySource)
    {
        this.pageNumber = pageNumber;
        this.pageName = pageName;
        this.pageSource = pageSource;
        this.activitySource = activitySource;
    }
}

/// <summary>
/// Social category base; each subclass holds at most two values, set by its constructor.
/// </summary>
public class SocialAnalyticEvents : AnalyticEvents
{
    public SocialAnalyticEvents() : base()
    {
    }
}

public class InvitationEvent : SocialAnalyticEvents
{
    public string activityType;
    public int amount;

    /// <summary>
    /// The parameter names differ from the fields: eventName is stored as activityType and reward
    /// as amount.
    /// </summary>
    public InvitationEvent(string eventName, int reward)
    {
        this.activityType = eventName;
        this.amount = reward;
    }
}

public class PollEvent : SocialAnalyticEvents
{
    public int amount;

    public PollEvent(int amount)
    {
        this.amount = amount;
    }
}

/// <summary>
/// Carries no fields.
/// </summary>
public class RateUsCloseEvent : SocialAnalyticEvents
{
    public RateUsCloseEvent() : base()
    {
    }
}

public class RateUsConfirmEvent : SocialAnalyticEvents
{
    public int rateAmount;

    public RateUsConfirmEvent(int rateAmount)
    {
        this.rateAmount = rateAmount;
    }
}

/// <summary>
/// Story dialogue base carrying page number, page name and activity step; the load and skip events
/// add nothing and forward all three through base.
/// </summary>
public class StoryDialogueAnalyticEvents : AnalyticEvents
{
    public int pageNumber;
    public string pageName;
    public int activityStep;

    public StoryDialogueAnalyticEvents(int pageNumber, string pageName, int activityStep)
    {
        this.pageNumber = pageNumber;
        this.pageName = pageName;
        this.activityStep = activityStep;
    }
}

public class StoryDialogueLoadEvent : StoryDialogueAnalyticEvents
{
    public StoryDialogueLoadEvent(int pageNumber, string pageName, int activityStep) : base(pageNumber, pageName,
        activityStep)
    {
    }
}

public class StoryDialogueSkipEvent : StoryDialogueAnalyticEvents
{
    public StoryDialogueSkipEvent(int pageNumber, string pageName, int activityStep) : base(pageNumber, pageName,
        activityStep)
    {
    }
}
