/*
 * Plays a coin-burst reward: spawns coins around source and flies each along a randomized curved
 * path to destination with DOTween, destroying every coin when it lands. onComplete runs once,
 * when the first-indexed coin finishes. Setup replaces both endpoints and then plays.
 */
using System;
using DG.Tweening;
using Norbevex.Foundation.Base;
using UnityEngine;

public class StreakCoinReward : MonoBehaviour
{
    [SerializeField] public Transform source;
    [SerializeField] public Transform destination;
    [SerializeField] public Transform coinPrefab;
    [SerializeField] public RectTransform coinPrefabUI;

    public void Setup(Transform source, Transform destination, Action onComplete)
    {
        this.source = source;
        this.destination = destination;
        Play(onComplete);
    }

    public void Play(Action onComplete)
    {
        ServiceLocator.Find<SoundManager>().PlayCoinCollectLong();
        
    
        // Fixed number of coins created for each Play call.
        const int startingCoinCount = 15;
        // Create coins using prefab
        for (int index = 0; index < startingCoinCount; index++)
        {
            // A random point within 0.4 units of the origin, with z equal to 0 after conversion,
            // so coins start scattered around source.
            var randomPosition = UnityEngine.Random.insideUnitCircle * 0.4f;
            Vector3 position = randomPosition;
            position += source.position;
            Transform presenter = Instantiate(coinPrefab, position, default(Quaternion), transform);

            // Path trajectory
            var start = position;
            // Its x ignores source and sits at 0 plus or minus 0.5, and its y is 1.5 below source,
            // plus or minus 0.5; for example, a source at (2, 1, 0) gives roughly (0±0.5,
            // -0.5±0.5, 0).
            var curve1 = RandomPosition(new Vector3(0f, source.position.y - 1.5f, source.position.z), -.5f, .5f);
            var end01 = new Vector3(curve1.x + 3f, curve1.y, curve1.z);

            var end02 = destination.position;
            // Path trajectory
            var curve2 = new Vector3(curve1.x - 4f, curve1.y, curve1.z);
            var end12 = end02;
            // DOTween's CubicBezier path type takes points in groups of three, so these six
            // entries make two curve segments.
            Vector3[] trajectory = { curve1, start, end01 , end02 , curve2 , end12 };
            // A per-iteration copy, so each completion lambda sees its own index instead of the
            // shared loop variable.
            int counter = index;
            presenter.DOLocalPath(trajectory,UnityEngine.Random.Range(1.5f, 2f), PathType.CubicBezier, PathMode.Full3D)
                .SetDelay(UnityEngine.Random.Range(0f, 0.1f))
                .SetEase(Ease.InSine)
                .OnComplete(() => {
                    // Only coin 0 fires onComplete; because durations and delays are random, other
                    // coins may still be in flight when it does.
                    if(counter == 0)
                    {
                        onComplete();
                    }
                
                    Destroy(presenter.gameObject);
                });
        }
    }

    /// <summary>
    /// Offsets the point on x and y by separate random amounts in [min, max], leaving z unchanged.
    /// </summary>
    private Vector3 RandomPosition(Vector3 position, float min, float max) {
        return position + Vector3.right * UnityEngine.Random.Range(min, max) + Vector3.up * UnityEngine.Random.Range(min, max);
    }
}
