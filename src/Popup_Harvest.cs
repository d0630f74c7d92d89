/*
 * Harvest popup: Setup lists one unlocked cell per passed chunk, pads up to 20 cells with locked
 * ones, shows the current harvest amount and keeps onCollect for CollectButton, which closes the
 * popup and then runs it. The arrow buttons slide the scroll content sideways by 1.3 units.
 */
using System.Collections.Generic;
using RTLTMPro;
using Norbevex.Foundation.Base;
using SeganX;
using DG.Tweening;
using UnityEngine;

public class Popup_Harvest : UIState
{
	public RTLTextMeshPro sumOfCoinText;
	public Transform gridLayoutParent;
	public Transform scrollContent;
	public HarvestItem womanPrefab;
	public List<HarvestItem> items = new List<HarvestItem>();
	private int allChunkCount = 20;
	private System.Action onCollect;

	public Popup_Harvest Setup(System.Action onCollect)
	{
		this.onCollect = onCollect;
		System.Collections.Generic.List<ChunkManager.ChunkData> allData = ServiceLocator.Find<ChunkManager>().GetAllData();
		int passedCount = 0;
		foreach (ChunkManager.ChunkData item in allData)
		{
			if (item.isPassed)
			{
				passedCount++;
				HarvestItem harvestItem = UnityEngine.Object.Instantiate(womanPrefab, gridLayoutParent).Setup(item.config.characterHead);
				items.Add(harvestItem);
			}
		}
		// With 14 passed chunks, 6 locked cells follow; 20 or more passed add none.
		allChunkCount -= passedCount;
		for (int i = 0; i < allChunkCount; i++)
		{
			HarvestItem lockedItem = UnityEngine.Object.Instantiate(womanPrefab, gridLayoutParent).Setup(null);
			items.Add(lockedItem);
		}
		sumOfCoinText.text = ServiceLocator.Find<HarvestManager>().CurrentHarvestAmount().ToString();
		return this;
	}

	public void RightButton()
	{
		// Each press moves from the current position over 0.2 s, so quick presses build on
		// wherever the running tween has got to.
		scrollContent.transform.DOMove(scrollContent.transform.position + new UnityEngine.Vector3(-1.3f, 0f, 0f), 0.2f);
	}

	public void LeftButton()
	{
		scrollContent.transform.DOMove(scrollContent.transform.position + new UnityEngine.Vector3(1.3f, 0f, 0f), 0.2f);
	}

	public void CloseButton()
	{
		Back();
	}

	public void CollectButton()
	{
		Back();
		onCollect();
	}
}
