/*
 * Tracks a level's score and shows it on three star bars. Init derives three thresholds from the
 * level's entry value; game events and AddPoint raise the total, CalculatePoint picks a target
 * fill for each bar and starts filling after 0.5 s, and Update eases each bar toward its target.
 * Positive gains are stacked so Undo can take back the latest one, and EarnedStar turns the total
 * into a star count unless the settings force one.
 */
using System.Collections.Generic;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Unity;
using UnityEngine;
using UnityEngine.UI;

public class HudStarBar : MonoBehaviour, EventListener
{
	public float fillSpeed = 5f;
	public GameObject oneStarIcon;
	public GameObject twoStarIcon;
	public GameObject threeStarIcon;
	public Image oneStarImage;
	public Image twoStarImage;
	public Image threeStarImage;
	/// <summary>
	/// Target fill for each bar image; an entry is removed once its bar reaches the target.
	/// </summary>
	private readonly Dictionary<Image, float> barsToUpdate = new Dictionary<Image, float>();
	/// <summary>
	/// Stack of undoable gains; a discard pushes 0, so Undo pops it without changing the score.
	/// </summary>
	private readonly List<int> undoPoints = new List<int>();
	private RewardController rewardController;
	private GameSettings gameSettings;
	private int totalPoint;
	private int oneStarThreshold;
	private int twoStarThreshold;
	private int threeStarThreshold;
	private float targetFillAmount;
	private Image targetBar;
	private Image previousBar;
	private bool startToFill;
	private float chunkModifier;
	public int EarnedStar => CalculateEarnedStar();

	public void Init(RewardController rewardController, GameSettings gameSettings)
	{
		this.rewardController = rewardController;
		this.gameSettings = gameSettings;
		ServiceLocator.Find<GameEventManager>().Register(this);
		LevelManager levelManager = ServiceLocator.Find<LevelManager>();
		LevelManager.LevelData levelData = levelManager.CurrentLevel();
		chunkModifier = ServiceLocator.Find<ChunkManager>().CurrentChunk().config.chunkModifier;
		float entryValue;
		// Challenge levels price entry as the pyramid's base price times the row modifier; other
		// levels scale the level's entry value by the chunk modifier.
		if (levelData.config.isChallengeLevel)
		{
			entryValue = ServiceLocator.Find<PyramidManager>().CurrentPyramid().config.entryBasePrice * ServiceLocator.Find<PyramidManager>().GetRowModifierOfLevel(levelData.id);
		}
		else
		{
			entryValue = levelManager.EntryValueCurrentLevel() * chunkModifier;
		}
		float baseReward = entryValue * rewardController.RewardModifier();
		// Thresholds are 10%, 20% and 30% of baseReward, truncated: a baseReward of 1000 gives
		// 100, 200 and 300.
		oneStarThreshold = (int)(baseReward * StarModifier(1));
		twoStarThreshold = (int)(baseReward * StarModifier(2));
		threeStarThreshold = (int)(baseReward * StarModifier(3));
	}

	/// <summary>
	/// A total above threeStarThreshold gives 3, above twoStarThreshold gives 2, and anything else
	/// gives 1, even 0; a starNumber other than -1 replaces the result.
	/// </summary>
	private int CalculateEarnedStar()
	{
		int earnedStar = 0;
		if (totalPoint > threeStarThreshold)
		{
			earnedStar = 3;
		}
		else if (totalPoint > twoStarThreshold)
		{
			earnedStar = 2;
		}
		else
		{
			earnedStar = 1;
		}
		if (gameSettings.starNumber != -1)
		{
			earnedStar = gameSettings.starNumber;
		}
		return earnedStar;
	}

	public void AddPoint(int point)
	{
		totalPoint += point;
		// Only gains are recorded, so the negative call that Undo makes is not pushed itself.
		if (point > 0)
		{
			undoPoints.Add(point);
		}
		CalculatePoint(totalPoint);
	}

	/// <summary>
	/// Bands use strict greater-than: with thresholds 100/200/300 and a total of 250, bars one and
	/// two are full, bar three gets (250-200)/(300-200)=0.5, and only icons one and two show.
	/// </summary>
	private void CalculatePoint(int totalPoint)
	{
		if (totalPoint > threeStarThreshold)
		{
			AddBarsToUpdate(threeStarImage, 1f);
			AddBarsToUpdate(twoStarImage, 1f);
			AddBarsToUpdate(oneStarImage, 1f);
			threeStarIcon.SetActive(true);
			twoStarIcon.SetActive(true);
			oneStarIcon.SetActive(true);
		}
		else if (totalPoint > twoStarThreshold)
		{
			float threeStarProgress = (float)(totalPoint - twoStarThreshold) / (threeStarThreshold - twoStarThreshold);
			AddBarsToUpdate(threeStarImage, Mathf.Clamp(threeStarProgress, 0f, 1f));
			AddBarsToUpdate(twoStarImage, 1f);
			AddBarsToUpdate(oneStarImage, 1f);
			threeStarIcon.SetActive(false);
			twoStarIcon.SetActive(true);
			oneStarIcon.SetActive(true);
		}
		else if (totalPoint > oneStarThreshold)
		{
			float twoStarProgress = (float)(totalPoint - oneStarThreshold) / (twoStarThreshold - oneStarThreshold);
			AddBarsToUpdate(threeStarImage, 0f);
			AddBarsToUpdate(twoStarImage, Mathf.Clamp(twoStarProgress, 0f, 1f));
			AddBarsToUpdate(oneStarImage, 1f);
			threeStarIcon.SetActive(false);
			twoStarIcon.SetActive(false);
			oneStarIcon.SetActive(true);
		}
		else
		{
			float oneStarProgress = (float)totalPoint / oneStarThreshold;
			AddBarsToUpdate(threeStarImage, 0f);
			AddBarsToUpdate(twoStarImage, 0f);
			AddBarsToUpdate(oneStarImage, Mathf.Clamp(oneStarProgress, 0f, 1f));
			threeStarIcon.SetActive(false);
			twoStarIcon.SetActive(false);
			oneStarIcon.SetActive(false);
		}
		// Filling starts 0.5 s after each score change, and every call schedules its own delay
		// under this owner.
		ServiceLocator.Find<UnityClock>().Schedule(0.5f, delegate
		{
			startToFill = true;
		}, this);
	}

	/// <summary>
	/// Later calls overwrite an existing target, so only the newest result is animated.
	/// </summary>
	private void AddBarsToUpdate(Image image, float amount)
	{
		if (barsToUpdate.ContainsKey(image))
		{
			barsToUpdate[image] = amount;
		}
		else
		{
			barsToUpdate.Add(image, amount);
		}
	}

	/// <summary>
	/// Subtracts the latest recorded gain and then pops it; the negative AddPoint pushes nothing,
	/// so the removed entry is that same gain, and a 0 from a discard is consumed without a score
	/// change.
	/// </summary>
	public void Undo()
	{
		if (undoPoints.Count > 0)
		{
			AddPoint(-1 * undoPoints[undoPoints.Count - 1]);
			undoPoints.RemoveAt(undoPoints.Count - 1);
		}
	}

	public void ResetUndo()
	{
		undoPoints.Clear();
	}

	public void OnDiscardFromDeck()
	{
		undoPoints.Add(0);
	}

	public float StarModifier(int star)
	{
		float result = 0f;
		if (star == 1)
		{
			result = 0.1f;
		}
		else if (star == 2)
		{
			result = 0.2f;
		}
		else if (star == 3)
		{
			result = 0.3f;
		}
		return result;
	}

	public void OnEvent(GameEvent evt, object sender)
	{
		if (evt is CardMatchScoreAppliedEvent cardMatchScoreAppliedEvent)
		{
			// Match points are scaled by chunkModifier and clamped between a 36th of
			// oneStarThreshold and 50×chunkModifier: threshold 360, modifier 1.5 and credit 40
			// give 60, clamped to [10, 75], so 60.
			int minPoint = oneStarThreshold / 36;
			int maxPoint = (int)(50f * chunkModifier);
			int point = (int)(cardMatchScoreAppliedEvent.tableauCredit * chunkModifier);
			point = Mathf.Clamp(point, minPoint, maxPoint);
			AddPoint(point);
			return;
		}
		if (evt is StreakDoneEvent streakDoneEvent)
		{
			switch (streakDoneEvent.streakCondition)
			{
			// Streaks of 4, 5 and 6 add a ninth, a sixth and a third of oneStarThreshold; other
			// lengths add nothing.
			case 4:
				AddPoint(oneStarThreshold / 9);
				break;
			case 5:
				AddPoint(oneStarThreshold / 6);
				break;
			case 6:
				AddPoint(oneStarThreshold / 3);
				break;
			}
			return;
		}
		if (evt is DeckCardRewardEvent deckCardRewardEvent)
		{
			// Deck rewards are rounded up after scaling, so 3 × 1.5 = 4.5 adds 5.
			int deckPoint = Mathf.CeilToInt(rewardController.GetDrawPileRewardForIndex(deckCardRewardEvent.streakNumber) * chunkModifier);
			AddPoint(deckPoint);
		}
	}

	private void Update()
	{
		// Lerp by fillSpeed×deltaTime closes a fixed share of the gap each frame; within 0.001 the
		// bar snaps to its target. Finished bars are gathered first because the dictionary can't
		// be changed while it is enumerated.
		if (startToFill && barsToUpdate.Count != 0)
		{
			List<Image> completedBars = new List<Image>();
			foreach (KeyValuePair<Image, float> item in barsToUpdate)
			{
				if (Mathf.Abs(item.Key.fillAmount - item.Value) > 0.001f)
				{
					item.Key.fillAmount = Mathf.Lerp(item.Key.fillAmount, item.Value, fillSpeed * Time.deltaTime);
				}
				else
				{
					item.Key.fillAmount = item.Value;
					completedBars.Add(item.Key);
				}
			}
			for (int i = 0; i < completedBars.Count; i++)
			{
				barsToUpdate.Remove(completedBars[i]);
			}
			if (barsToUpdate.Count == 0)
			{
				startToFill = false;
			}
		}
	}

	private void OnDestroy()
	{
		ServiceLocator.Find<GameEventManager>().UnRegister(this);
	}

	/// <summary>
	/// Star bonus: an eighth, sixth or quarter of oneStarThreshold for 1 to 3 stars, otherwise 0.
	/// </summary>
	public int RewardEarnedStar(int star)
	{
		int result = 0;
		if (star == 1)
		{
			result = oneStarThreshold / 8;
		}
		else if (star == 2)
		{
			result = oneStarThreshold / 6;
		}
		else if (star == 3)
		{
			result = oneStarThreshold / 4;
		}
		return result;
	}
}
