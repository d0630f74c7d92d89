/*
 * Plays a coin-burst reward animation: Play spawns 15 coin copies scattered around source, sends
 * each along a random cubic Bezier path to destination, and destroys each on arrival. Setup stores
 * new endpoints before playing. onComplete runs once, when the first-spawned coin finishes, which
 * with random delays and durations need not be the first coin to land.
 */
using Norbevex.Foundation.Base;
using DG.Tweening;
using UnityEngine;

public class HarvestCoinRewardFlow : UnityEngine.MonoBehaviour
{
	public RectTransform source;
	public RectTransform destination;
	public RectTransform coinPrefabUI;

	public void Setup(RectTransform source, RectTransform destination, System.Action onComplete)
	{
		this.source = source;
		this.destination = destination;
		Play(onComplete);
	}

	public void Play(System.Action onComplete)
	{
		ServiceLocator.Find<SoundManager>().PlayCoinCollectLong();
		for (int i = 0; i < 15; i++)
		{
			// insideUnitCircle is 2D with z of 0, so the spawn point scatters up to 0.4 units in x
			// and y around source and takes source's z.
			UnityEngine.Vector3 position = UnityEngine.Random.insideUnitCircle * 0.4f;
			position += source.position;
			UnityEngine.RectTransform coinPresenter = UnityEngine.Object.Instantiate(coinPrefabUI, position, default(UnityEngine.Quaternion), base.transform);
			// The arc's first waypoint sits 2 units right of destination and 1 unit above source,
			// then gets jittered by up to 0.5 in x and y.
			float peakX = destination.position.x + 2f;
			float y = source.position.y + 1f;
			UnityEngine.Vector3 randomPosition = RandomPosition(new UnityEngine.Vector3(peakX, y, source.position.z));
			UnityEngine.Vector3 firstControl;
			UnityEngine.Vector3 secondControl;
			// The control points are mirrored by travel direction, so a coin moving left bends the
			// other way from one moving right.
			if (source.position.x < destination.position.x)
			{
				firstControl = new UnityEngine.Vector3(randomPosition.x - 2f, randomPosition.y - 1f, randomPosition.z);
				secondControl = new UnityEngine.Vector3(randomPosition.x + 2f, randomPosition.y + 2f, randomPosition.z);
			}
			else
			{
				firstControl = new UnityEngine.Vector3(randomPosition.x + 2f, randomPosition.y - 1f, randomPosition.z);
				secondControl = new UnityEngine.Vector3(randomPosition.x - 2f, randomPosition.y + 1f, randomPosition.z);
			}
			UnityEngine.Vector3 endPosition = destination.position;
			// With the CubicBezier type the array is read in groups of three, giving two curved
			// segments: one to randomPosition, then one ending at destination.
			UnityEngine.Vector3[] path = new UnityEngine.Vector3[6] { randomPosition, position, firstControl, endPosition, secondControl, endPosition };
			// Copied on each pass so every completion closure keeps its own index.
			int coinIndex = i;
			// Each coin flies for a random 1.5 to 2 s after a delay of up to 0.1 s, and InSine
			// makes it speed up toward the end.
			coinPresenter.DOPath(path, UnityEngine.Random.Range(1.5f, 2f), DG.Tweening.PathType.CubicBezier, DG.Tweening.PathMode.Full3D, 10).SetDelay(UnityEngine.Random.Range(0f, 0.1f)).SetEase(DG.Tweening.Ease.InSine)
				.OnComplete(delegate
				{
					if (coinIndex == 0)
					{
						onComplete();
					}
					UnityEngine.Object.Destroy(coinPresenter.gameObject);
				});
		}
	}

	private UnityEngine.Vector3 RandomPosition(UnityEngine.Vector3 position, float min = -0.5f, float max = 0.5f)
	{
		return position + UnityEngine.Vector3.right * UnityEngine.Random.Range(min, max) + UnityEngine.Vector3.up * UnityEngine.Random.Range(min, max);
	}
}
