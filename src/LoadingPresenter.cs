/*
 * Runs the filling bar's timed fill and invokes onComplete when the fill ends.
 */
using UnityEngine;

public class LoadingPresenter : UnityEngine.MonoBehaviour
{
	[UnityEngine.SerializeField]
	private FillingBarIcon fillingBarIcon;

	public void Setup(System.Action onComplete)
	{
		fillingBarIcon.SetCallback(onComplete).StartFilling();
	}
}
