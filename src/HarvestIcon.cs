/*
 * Shows either a harvest countdown or a ready state on a map icon. After one of the Init overloads
 * fetches the services, Setup fires onHarvestReady when a harvest is available; otherwise it
 * starts a text timer that reschedules itself every second and calls Setup again when time runs
 * out. Clicking opens the harvest popup, whose collect action harvests, plays the map animation,
 * cancels the timer and refreshes through Setup.
 */
using RTLTMPro;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Unity;
using System;
using SeganX;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class HarvestIcon : UnityEngine.MonoBehaviour
{
	public RTLTextMeshPro harvestTimer;
	[FormerlySerializedAs("onTimeRemaning")]
	public UnityEvent onTimeRemaining;
	public UnityEvent onHarvestReady;
	private HarvestManager harvestManager;
	private MapPresenter mapPresenter;
	private MapSagaPresenter mapSagaPresenter;
	private UnityClock unityClock;

	public void Init(MapPresenter mapPresenter)
	{
		this.mapPresenter = mapPresenter;
		harvestManager = ServiceLocator.Find<HarvestManager>();
		unityClock = ServiceLocator.Find<UnityClock>();
	}

	public void Init(MapSagaPresenter mapSagaPresenter)
	{
		this.mapSagaPresenter = mapSagaPresenter;
		harvestManager = ServiceLocator.Find<HarvestManager>();
		unityClock = ServiceLocator.Find<UnityClock>();
	}

	public void Setup()
	{
		if (harvestManager.IsHarvestAvailable())
		{
			onHarvestReady.Invoke();
		}
		else
		{
			UpdateHarvestTimer();
			onTimeRemaining.Invoke();
		}
	}

	/// <summary>
	/// Builds HH:MM:SS from the TimeSpan's components, so whole days are dropped: 1 day 2 h 3 min 4
	/// s shows 02:03:04.
	/// </summary>
	private void UpdateHarvestTimer()
	{
		System.TimeSpan remainingTime = harvestManager.RemainingTime();
		int hours = remainingTime.Hours;
		int minutes = remainingTime.Minutes;
		int seconds = remainingTime.Seconds;
		harvestTimer.text = GetDoubleDigitTime(hours) + ":" + GetDoubleDigitTime(minutes) + ":" + GetDoubleDigitTime(seconds);
		if (remainingTime.TotalSeconds > 0.0)
		{
			// Scheduled with this as owner, so UnSchedule(this) on harvest or destroy stops the
			// chain.
			unityClock.Schedule(1f, UpdateHarvestTimer, this);
		}
		else
		{
			Setup();
		}
	}

	/// <summary>
	/// Pads to two digits: 0 gives 00, 7 gives 07 and 42 stays 42.
	/// </summary>
	private string GetDoubleDigitTime(int time)
	{
		string result = "";
		if (time == 0)
		{
			result += "00";
		}
		else if (time < 10)
		{
			result += string.Format("{0}{1}", "0", time);
		}
		else
		{
			result += time;
		}
		return result;
	}
	private void OnClickHarvestButton()
	{
		ServiceLocator.Find<UIManager>().OpenPopup<Popup_Harvest>().Setup(delegate
		{
			harvestManager.Harvest();
			mapSagaPresenter.ShowHarvestAnimation();
			unityClock.UnSchedule(this);
			Setup();
		});
		ServiceLocator.Find<SoundManager>().PlayGeneralClick();
	}

	private void OnDestroy()
	{
		ServiceLocator.Find<UnityClock>().UnSchedule(this);
		unityClock = null;
		harvestManager = null;
		mapSagaPresenter = null;
	}
}
