/*
 * Button that plays a grow-and-shrink scale pulse on each pointer release unless a pulse is
 * already running, then passes the release to the base Button.
 */
using DG.Tweening;

public class HarvestButton : UnityEngine.UI.Button
{
	public override void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
	{
		if (!isBlocked)
		{
			StartCoroutine(PlayAnimation());
		}
		base.OnPointerUp(eventData);
	}

	public System.Collections.IEnumerator PlayAnimation()
	{
		// The flag stays set for the 0.4 s pulse, so releases during it start no new pulse.
		isBlocked = true;
		transform.DOScale(UnityEngine.Vector3.one * 1.3f, 0.2f);
		yield return new UnityEngine.WaitForSeconds(0.2f);
		transform.DOScale(UnityEngine.Vector3.one, 0.2f);
		yield return new UnityEngine.WaitForSeconds(0.2f);
		isBlocked = false;
	}

	private bool isBlocked;
}
