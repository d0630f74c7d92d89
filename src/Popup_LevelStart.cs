/*
 * Level start popup. Setup shows the level number, earned stars, entry price and any free entries.
 * OnClickPlay pays with a free entry first, then with coins, and on success closes and tells the
 * callback whether a free entry was used; without either it opens the shop. Each play click also
 * plays a sound, sends a tutorial step and saves data, and Back is blocked while a tutorial popup
 * is open.
 */
using RTLTMPro;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Logging;
using Norbevex.Foundation.Base.PersistentData;
using SeganX;
using UnityEngine;
using UnityEngine.UI;

public class Popup_LevelStart : SeganX.UIState
{
	public RTLTextMeshPro levelEntryCoin;
	public RTLTextMeshPro levelIndexLable;
	public RTLTextMeshPro noEntranceText;
	public UnityEngine.GameObject noEntranceObject;
	public UnityEngine.GameObject[] starObjects;
	public UnityEngine.UI.Button startPlayButton;
	private int levelId;
	private System.Action<LevelManager.LevelData, bool> callback;
	private ChunkManager.ChunkData chunkData;
	private LevelManager.LevelData levelData;

	public Popup_LevelStart Setup(LevelManager.LevelData levelData, int levelId, int levelIndex, int earnedStar, System.Action<LevelManager.LevelData, bool> callback)
	{
		this.levelId = levelId;
		this.callback = callback;
		this.levelData = levelData;
		chunkData = ServiceLocator.Find<ChunkManager>().GetChunkDataById(levelData.ChunkId);
		// The number shown is the chunk's offset plus the level's index inside it: offset 40 and
		// index 3 show 43.
		levelIndexLable.text = (chunkData.config.chunkOffset + levelData.config.levelIndex).ToString();
		// Turns on only the first earnedStar objects and turns none off; earnedStar must not
		// exceed starObjects.Length.
		for (int i = 0; i < earnedStar; i++)
		{
			starObjects[i].SetActive(true);
		}
		levelEntryCoin.text = chunkData.config.levelEntryPrice.ToString();
		int stockNumber = ServiceLocator.Find<ConsumableInventory>().GetStockNumber(new ConsumableLevelEntry());
		// The free-entry badge appears only when free entries exist, labelled with their count.
		if (stockNumber > 0)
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
		int stockNumber = ServiceLocator.Find<ConsumableInventory>().GetStockNumber(new ConsumableLevelEntry());
		int levelEntryPrice = chunkData.config.levelEntryPrice;
		// Free entries are used first even when coins would suffice; the callback gets true only
		// on this path.
		if (stockNumber > 0)
		{
			ServiceLocator.Find<ConsumableInventory>().Consume(new ConsumableLevelEntry(), 1);
			base.Back();
			callback(levelData, true);
		}
		else if (ServiceLocator.Find<ConsumableInventory>().Has(new ConsumableCoin(), levelEntryPrice))
		{
			ServiceLocator.Find<ConsumableInventory>().Consume(new ConsumableCoin(), levelEntryPrice);
			base.Back();
			callback(levelData, false);
		}
		else
		{
			// Not enough coins: opens the shop with handlers that apply or fail the bought item,
			// logs a message and sends an inventory failure event with the price.
			ServiceLocator.Find<UIManager>().OpenPopup<Popup_Shop>().Setup(ServiceLocator.Find<ShopManager>().GetSortedShopItems(), delegate(ShopItemConfig item, string purchaseToken)
			{
				item.Apply(1, "house", "on_demand", purchaseToken);
			}, delegate(ShopItemConfig item, string message)
			{
				item.Failed(1, "house", "on_demand");
			}, "chunk_house", "on_demand");
			ServiceLocator.Find<InGameMessageLogger>().Log("سکه کافی ندارید.");
			ServiceLocator.Find<EventManager>().Propagate(new InventoryFailedEvent("entry", -1, "entry", levelEntryPrice), this);
		}
		// These run on every click, including when payment fails.
		ServiceLocator.Find<SoundManager>().PlayGeneralClick();
		ServiceLocator.Find<EventManager>().Propagate(new TutorialStep("ClickStart", 0), this);
		ServiceLocator.Find<PersistentDataManager>().Save();
	}

	public void OnClickClose()
	{
		base.Back();
		ServiceLocator.Find<EventManager>().Propagate(new MatchInfoCloseEvent(levelData.config.id, "button", "core_campaign"), this);
	}

	/// <summary>
	/// OnClickPlay and OnClickClose call base.Back directly and skip this check; this override
	/// returns early while a tutorial popup is open, and otherwise closes and sends a close event.
	/// </summary>
	public override void Back()
	{
		if (ServiceLocator.Find<UIManager>().GetPopupInstance<TutorialSuite>() != null)
		{
			return;
		}
		base.Back();
		ServiceLocator.Find<EventManager>().Propagate(new MatchInfoCloseEvent(levelData.config.id, "button", "core_campaign"), this);
	}
}
