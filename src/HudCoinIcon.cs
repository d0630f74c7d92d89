/*
 * Shows the coin count in the HUD. Start writes the current stock with thousands separators, and
 * each coin update event received after Awake registers this passes the event amount and the label
 * to the counter. OnDestroy unregisters.
 */
using RTLTMPro;
using Norbevex.Foundation.Base;
using UnityEngine;

public class HudCoinIcon : UnityEngine.MonoBehaviour, Norbevex.Foundation.Base.EventListener
{
	public RTLTextMeshPro coinLabel;
	[UnityEngine.SerializeField]
	private IntCounter intCounter;

	private void Awake()
	{
		ServiceLocator.Find<EventManager>().Register(this);
	}

	private void Start()
	{
		coinLabel.text = ServiceLocator.Find<ConsumableInventory>().GetStockNumber(new ConsumableCoin()).ToString("N0");
	}

	private void OnDestroy()
	{
		ServiceLocator.Find<EventManager>().UnRegister(this);
	}

	public void OnEvent(GameEvent evt, object sender)
	{
		if (evt is ConsumableCoinUpdateGameEvent consumableCoinUpdateGameEvent)
		{
			intCounter.StartCounter(consumableCoinUpdateGameEvent.amount, coinLabel);
		}
	}
}
