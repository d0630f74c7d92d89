/*
 * Harvest popup cell: a non-null sprite passed to Setup is shown and marks the cell active, a null
 * one leaves it inactive, and tapping an inactive cell logs a fixed message.
 */
using SeganX;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Logging;
using UnityEngine;
using UnityEngine.UI;

public class HarvestItem : UnityEngine.MonoBehaviour
{
	public Image image;
	private bool isActive;

	public HarvestItem Setup(UnityEngine.Sprite sprite)
	{
		if (sprite != null)
		{
			isActive = true;
			image.sprite = sprite;
		}
		else
		{
			isActive = false;
		}
		return this;
	}

	public void OnButton()
	{
		if (!isActive)
		{
			ServiceLocator.Find<InGameMessageLogger>().Log("این شخصیت هنوز باز نشده است");
		}
	}
}
