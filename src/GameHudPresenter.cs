/*
 * Drives the in-match HUD: the coin count, the undo, wild-card and more-cards buttons with their
 * free-stock or price labels, and the end-game buttons. Init must run first. It caches the
 * controllers and the ConsumableInventory, turns sections on or off from GameSettings, and
 * subscribes to credit and deck-count changes. When the deck count reaches zero, the end-game
 * buttons slide up and an EndMatchActivatedEvent is sent. Any other count slides them back down.
 * The click handlers open shop and pause popups through the ServiceLocator and refresh the coin
 * label afterwards.
 */
using DG.Tweening;
using Norbevex.Foundation.Base;
using RTLTMPro;
using SeganX;
using UnityEngine;
using UnityEngine.UI;

public class GameHudPresenter : MonoBehaviour
{
    public RTLTextMeshPro coinLabel;
    public RectTransform     endGameButton;
    public GameObject        coinHudObject;
    public GameObject        undoObject;
    public GameObject        streakObject;
    public GameObject        wildCardObject;
    public GameObject        moreCardsObject;
    public GameObject        endGameObject;
    public GameObject        menuObject;

    public CanvasGroup undoButton;
    public RTLTextMeshPro undoPriceLabel;
    public RTLTextMeshPro freeUndoLabel;

    public RTLTextMeshPro wildCardPriceLabel;
    public RTLTextMeshPro freeWildCardLabel;

    public RectTransform moreCardsButton;
    public RTLTextMeshPro moreCardPriceLabel;
    public RTLTextMeshPro freeMoreCardLabel;

    private StatsController   statsController;
    private RewardController  rewardController;
    private GameController    gameController;
    private ConsumableInventory consumableInventory;

    /// <summary>
    /// The controllers are stored before Setup so its listeners can use gameController and
    /// statsController.
    /// </summary>
    public void Init(StatsController statsController, RewardController rewardController, GameController gameController, GameSettings gameSettings)
    {
        this.statsController = statsController;
        this.rewardController = rewardController;
        this.gameController = gameController;

        consumableInventory = ServiceLocator.Find<ConsumableInventory>();

        undoObject.SetActive(gameSettings.isUndoAvailable);
        streakObject.SetActive(gameSettings.isStreakAvailable);
        wildCardObject.SetActive(gameSettings.isWildCardAvailable);
        // The more-cards section is shown or hidden by the same isEndGameAvailable flag as the
        // end-game section.
        moreCardsObject.SetActive(gameSettings.isEndGameAvailable);
        endGameObject.SetActive(gameSettings.isEndGameAvailable);

        Setup();
        UpdateCoin();
    }

    private void Setup()
    {
        // The credit value passed in is ignored. Any change just re-reads the coin stock from the
        // inventory.
        statsController.totalTableaCredit.AddListener(x => { UpdateCoin(); });

        gameController.deckCardsNumber.AddListener(CheckDeckCardsStatus);
    }

    public void EndGame()
    {
        HideEndGameButtons();

        HideUndoButton();
    }

    public void RetryGame()
    {
        HideEndGameButtons();

        HideUndoButton();
    }

    public void UpdateCoin()
    {
        // "N0" formats with group separators and no decimals, for example 12345 as "12,345" in
        // cultures that use commas.
        coinLabel.text = consumableInventory.GetStockNumber(new ConsumableCoin()).ToString("N0");
    }

    /// <summary>
    /// If the player holds any undos, their count is shown and the price is hidden. Only at zero
    /// stock is `price` written and shown. For example, stock 2 shows "2", while stock 0 with price
    /// 50 shows "50". The two sibling methods below follow the same rule.
    /// </summary>
    public void UpdateUndoLabels(int price)
    {
        int stockNumber = consumableInventory.GetStockNumber(new ConsumableUndo());

        if (stockNumber > 0)
        {
            freeUndoLabel.text = stockNumber.ToString();

            freeUndoLabel.transform.parent.gameObject.SetActive(true);
            undoPriceLabel.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            undoPriceLabel.text = price.ToString();

            freeUndoLabel.transform.parent.gameObject.SetActive(false);
            undoPriceLabel.transform.parent.gameObject.SetActive(true);
        }
    }
    
    public void UpdateWildCardPriceLabel(int price)
    {
        int stockNumber = consumableInventory.GetStockNumber(new ConsumableWildCard());

        if (stockNumber > 0)
        {
            freeWildCardLabel.text = stockNumber.ToString();

            freeWildCardLabel.transform.parent.gameObject.SetActive(true);
            wildCardPriceLabel.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            wildCardPriceLabel.text = price.ToString();

            freeWildCardLabel.transform.parent.gameObject.SetActive(false);
            wildCardPriceLabel.transform.parent.gameObject.SetActive(true);
        }
    }

    public void UpdateMoreCardsPriceLabel(int price)
    {
        int stockNumber = consumableInventory.GetStockNumber(new ConsumableMoreCards());

        if (stockNumber > 0)
        {
            freeMoreCardLabel.text = stockNumber.ToString();

            freeMoreCardLabel.transform.parent.gameObject.SetActive(true);
            moreCardPriceLabel.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            moreCardPriceLabel.text = price.ToString();
            
            freeMoreCardLabel.transform.parent.gameObject.SetActive(false);
            moreCardPriceLabel.transform.parent.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Deck-count changes are ignored while the end-game section is inactive, so neither the
    /// buttons nor the event appear when that feature is off.
    /// </summary>
    private void CheckDeckCardsStatus(int deckCount)
    {
        if (!endGameObject.activeSelf)
            return;
        if (deckCount == 0)
        {
            ShowEndGameButtons();
            // The event carries the number of cards still left on the tableau at the moment the
            // deck empties.
            ServiceLocator.Find<EventManager>().Propagate(new EndMatchActivatedEvent(gameController.tableauController.TableauCardCount()), this);
        }
        else
            HideEndGameButtons();
    }


    /// <summary>
    /// The buttons rise one after another: more-cards first, then end-game, each over 0.5 s.
    /// </summary>
    private void ShowEndGameButtons()
    {
        var sequence = DOTween.Sequence();
        sequence.Append(moreCardsButton.DOAnchorPosY(75, 0.5f));
        sequence.Append(endGameButton.DOAnchorPosY(65, 0.5f));
        sequence.Play();
    }

    /// <summary>
    /// Both buttons slide to y = -100 together, with no sequencing.
    /// </summary>
    private void HideEndGameButtons()
    {
        moreCardsButton.DOAnchorPosY(-100, 0.5f);
        endGameButton.DOAnchorPosY(-100, 0.5f);
    }

    public void SetUndoActiveness(bool isAvailable)
    {
        if (isAvailable)
            ShowUndoButton();
        else
            HideUndoButton();
    }

    /// <summary>
    /// Only the CanvasGroup's alpha is animated, over 0.5 s.
    /// </summary>
    private void ShowUndoButton()
    {
        undoButton.DOFade(1, 0.5f);
    }

    private void HideUndoButton()
    {
        undoButton.DOFade(0, 0.5f);
    }

    /// <summary>
    /// A successful purchase applies the item and refreshes the coin label. A failed one only
    /// reports the failure. The "match" and "plus_icon" strings are passed to the popup's Setup
    /// alongside the two callbacks.
    /// </summary>
    public void OnClickPlusIcon()
    {
        ServiceLocator.Find<UIManager>().OpenPopup<Popup_Shop>().Setup
        (
            ServiceLocator.Find<ShopManager>().GetSortedShopItems(),
            (ShopItemConfig item, string purchaseToken) =>
            {
                item.Apply(1, "campaign", "button", purchaseToken);
                UpdateCoin();
            },
            (ShopItemConfig item, string message) =>
            {
                item.Failed(1, "campaign", "button");
            },
            "match",
            "plus_icon"
        );
        ServiceLocator.Find<SoundManager>().PlayGeneralClick();
    }

    public void OnClickSettings()
    {
        ServiceLocator.Find<UIManager>().OpenPopup<Popup_PauseMenu>().Setup().SetBackToMap(() => gameController.gamePresenter.BackToMap(false, false));
        ServiceLocator.Find<SoundManager>().PlayGeneralClick();
    }
    
    /// <summary>
    /// Adds 10,000 coins straight to the inventory and refreshes the label.
    /// </summary>
    public void OnClickCheat()
    {
        ServiceLocator.Find<ConsumableInventory>().Add(new ConsumableCoin(), 10000);
        UpdateCoin();
    }

    public void SetCoinHudActiveness(bool isActive) { coinHudObject.gameObject.SetActive(isActive); }
    public void SetStreakRewardActiveness(bool isActive) { streakObject.SetActive(isActive); }
    public void SetEndGameActiveness(bool isActive) { endGameObject.SetActive(isActive); }
    public void SetWildCardActiveness(bool isActive) { wildCardObject.SetActive(isActive); }
    public void SetUndoSettingActiveness(bool isActive) { undoObject.SetActive(isActive); }
    public void SetMenuButtonActiveness(bool isActive) { menuObject.SetActive(isActive); }
}
