/*
 * Popup for a live-ops special offer. Setup must run first: it stores the offer config and
 * callbacks, fills the labels and announces that the shop has opened. The buy button hands the
 * config to ShopManager. On success the caller's callback runs, persistent data is saved and the
 * popup closes. On failure, or when the close button is tapped, the popup closes and the cancel
 * callback runs; a failure is also reported on the item config.
 */
using System;
using Norbevex.Foundation.Base.PersistentData;
using Norbevex.Foundation.Base;
using RTLTMPro;
using SeganX;
using UnityEngine;


public class Popup_SpecialOfferLiveOps : UIState
{
	[SerializeField] public RTLTextMeshPro coinAmount;
	[SerializeField] public RTLTextMeshPro mainPrice;
	[SerializeField] public RTLTextMeshPro currentPrice;
	[SerializeField] public RTLTextMeshPro freeWildCard;
	[SerializeField] public RTLTextMeshPro freeMoreCard;
	[SerializeField] public RTLTextMeshPro freeEntry;
	[SerializeField] public RTLTextMeshPro freeUndo;
	[SerializeField] public RTLTextMeshPro additionalCreditPercent;
	
	private LiveOpsSpecialOfferConfig itemConfig;
	private Action<ShopItemConfig, string> onPurchaseSucceeded;
	/// <summary>
	/// Starts as an empty delegate, so OnTapCloseButton does not hit a null delegate when Setup was
	/// never called.
	/// </summary>
	private Action onCancel = delegate { };
	private string pageName;
	private string pageSource;
	public void Setup(LiveOpsSpecialOfferConfig itemConfig, Action<ShopItemConfig, string> onPurchaseSucceeded, Action onCancel, string pageName, string pageSource) {
		this.itemConfig = itemConfig;
		this.onPurchaseSucceeded = onPurchaseSucceeded;
		this.onCancel = onCancel;
		this.pageName = pageName;
		this.pageSource = pageSource;

		// "N0" adds digit grouping and no decimals in the current culture, for example 12500
		// becomes "12,500" under English settings.
		coinAmount.text = itemConfig.coinReward.ToString("N0");
		mainPrice.text = itemConfig.mainPrice.ToString("N0");
		currentPrice.text =	itemConfig.CurrentPrice.ToString("N0");
		freeWildCard.text =	itemConfig.freeWildCardsReward.ToString();
		freeMoreCard.text = itemConfig.freeMoreCardsReward.ToString();
		freeEntry.text = itemConfig.freeLevelReward.ToString();
		freeUndo.text = itemConfig.freeUndoReward.ToString();

		ServiceLocator.Find<EventManager>()
			.Propagate(new ShopOpenEvent(1, pageName, pageSource, "liveops"), this);
	}

	public void OnTapBuyButton() {
		ShopManager shopManager = ServiceLocator.Find<ShopManager>();
		// ShopManager calls back into the private handlers below, not straight into the caller's
		// delegates.
		shopManager.Purchase(itemConfig, OnPurchaseSucceeded, OnPurchaseFailed);
	}

	/// <summary>
	/// The order matters: the caller applies the purchase first, then the save stores that change,
	/// and only then does the popup close.
	/// </summary>
	private void OnPurchaseSucceeded(ShopItemConfig itemConfig, string token) {
		onPurchaseSucceeded(itemConfig, token);
		ServiceLocator.Find<PersistentDataManager>().Save();
		Back();
	}

	/// <summary>
	/// The itemConfig parameter here hides the field; the failure is reported on the config that
	/// the shop passes back.
	/// </summary>
	private void OnPurchaseFailed(ShopItemConfig itemConfig, string message) {
		itemConfig.Failed(1, pageName, pageSource);
		Back();
		onCancel();
	}

	public void OnTapCloseButton() {
		Back();
		onCancel();
	}
}
