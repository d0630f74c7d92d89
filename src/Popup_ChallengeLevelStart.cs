/*
 * Shows the pre-level popup for a challenge level: difficulty image, level number, earned stars,
 * coin entry price and any free-entry tokens. Playing spends a free-entry token first, otherwise
 * the coin price. On success it closes the popup, then passes the level id and whether a token
 * paid to the callback; without either it opens the shop instead. Closing by button or by back
 * reports a match-info close event.
 */
using System;
using System.Collections.Generic;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Logging;
using Norbevex.Foundation.Base.PersistentData;
using RTLTMPro;
using SeganX;
using UnityEngine;

public class Popup_ChallengeLevelStart : UIState
{
    public List<GameObject> hardnessImages;

    public RTLTextMeshPro coinText;

    public RTLTextMeshPro levelIndexLable;

    public RTLTextMeshPro noEntranceText;

    public GameObject noEntranceObject;

    public GameObject[] starObjects;

    /// <summary>
    /// Coin price, computed once in Setup and charged in OnClickPlay.
    /// </summary>
    private int levelEntry;
    private int levelId;
    private Action<int, bool> callback;
    private LevelManager.LevelData levelData;

    public Popup_ChallengeLevelStart Setup(LevelManager.LevelData levelData, int hardnessIndex, int levelId, int levelIndex, int earnedStar,
        Action<int, bool> callback)
    {
        this.levelId = levelId;
        this.callback = callback;
        this.levelData = levelData;
        // hardnessIndex and earnedStar must fit within hardnessImages and starObjects; the label
        // shows levelIndex while the callback later receives levelId.
        hardnessImages[hardnessIndex].SetActive(true);
        levelIndexLable.text = levelIndex.ToString();
        for (int i = 0; i < earnedStar; i++)
        {
            starObjects[i].SetActive(true);
        }


        var currentPyramid = ServiceLocator.Find<PyramidManager>().CurrentPyramid();
        
        // The price is the current pyramid's base entry price times this level's row modifier,
        // rounded down, so 100 × 1.25 gives 125.
        levelEntry = Mathf.FloorToInt(currentPyramid.config.entryBasePrice * ServiceLocator.Find<PyramidManager>().GetRowModifierOfLevel(levelData.id));
        coinText.text = levelEntry.ToString();
    
       
        
        var stockNumber = ServiceLocator.Find<ConsumableInventory>().GetStockNumber(new ConsumableLevelEntry());
        // The free-entry badge appears only when at least one token is in stock, and it shows that
        // count.
        if (stockNumber>0)
        {
            noEntranceObject.SetActive(true);
            noEntranceText.text = stockNumber + " رایگان";

        }
        else
        {
            noEntranceObject.SetActive(false);
        }

        return this;
    }

    public void OnClickPlay()
    {

        // Stock is read again here, so tokens gained or spent since Setup count; a token takes
        // priority over coins.
        if (ServiceLocator.Find<ConsumableInventory>().GetStockNumber(new ConsumableLevelEntry())>0)
        {
            ServiceLocator.Find<ConsumableInventory>().Consume(new ConsumableLevelEntry(),1);
            base.Back();
            // true tells the callback the entry was free; the popup is already closed when it
            // runs.
            callback(levelId, true);

           

        }
    else  if (ServiceLocator.Find<ConsumableInventory>().Has(new ConsumableCoin(), levelEntry))
        {
            ServiceLocator.Find<ConsumableInventory>().Consume(new ConsumableCoin(), levelEntry);
            
            base.Back();
            
            callback(levelId, false);
        }
        else
        {
            
            // Not enough coins: the shop opens, a purchase applies its item with quantity 1, and
            // failures are reported. The level does not start and no callback runs.
            ServiceLocator.Find<UIManager>().OpenPopup<Popup_Shop>().Setup(
                ServiceLocator.Find<ShopManager>().GetSortedShopItems(), (item, purchaseToken) =>
                {
                    
                    item.Apply( 1, "pyramid", "on_demand", purchaseToken);
                }, (item, message) => { item.Failed(1, "pyramid", "on_demand"); }, "match_detail", "start_game");
            
            ServiceLocator.Find<InGameMessageLogger>().Log("سکه کافی ندارید.");
            ServiceLocator.Find<EventManager>().Propagate(new InventoryFailedEvent("entry", -1, "entry", levelEntry), this);
        }
        
        // The click sound, tutorial step and save run on all three paths, including the failed
        // one.
        ServiceLocator.Find<SoundManager>().PlayGeneralClick();
        
        ServiceLocator.Find<EventManager>().Propagate(new TutorialStep("ClickStart"), this);
        ServiceLocator.Find<PersistentDataManager>().Save();
    }

    public void OnClickClose()
    {
        base.Back();
        ServiceLocator.Find<EventManager>().Propagate(new MatchInfoCloseEvent(levelData.config.id, "button",
            "core_challenge"), this);
    }

    public override void Back()
    {
        // Back is blocked while a tutorial popup exists; OnClickClose calls base.Back directly and
        // so closes even then.
        if (ServiceLocator.Find<UIManager>().GetPopupInstance<TutorialSuite>() != null) return;
        base.Back();
        ServiceLocator.Find<EventManager>().Propagate(new MatchInfoCloseEvent(levelData.config.id, "button",
            "core_challenge"), this);
    }
}
