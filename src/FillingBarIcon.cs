/*
 * Animates an Image's fill with DOTween: OnEnable empties it, StartFilling fills it and then runs
 * the callback stored by SetCallback, and FillTo moves it almost at once to a given fraction.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FillingBarIcon : UnityEngine.MonoBehaviour
{
	public Image fillingImage;
	private System.Action callback;

	private void OnEnable()
	{
		fillingImage.fillAmount = 0f;
	}

	public void StartFilling()
	{
		DG.Tweening.Sequence sequence = DG.Tweening.DOTween.Sequence();
		// The sequence lasts 3 seconds in all: a 0.5 s pause, a 2 s linear fill from 0 to 1, then
		// another 0.5 s pause.
		sequence.AppendInterval(0.5f);
		sequence.Append(fillingImage.DOFillAmount(1f, 2f).SetEase(DG.Tweening.Ease.Linear).From(0f));
		sequence.AppendInterval(0.5f);
		sequence.OnComplete(delegate
		{
			callback?.Invoke();
		});
	}

	public FillingBarIcon SetCallback(System.Action callback)
	{
		this.callback = callback;
		return this;
	}

	public void FillTo(float fillAmount)
	{
		fillingImage.DOFillAmount(fillAmount, 0.01f).SetEase(DG.Tweening.Ease.Linear);
	}
}
