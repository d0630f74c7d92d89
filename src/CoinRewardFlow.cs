/*
 * Spawns fifteen coin UI objects scattered around a source point and flies each one to a
 * destination along a randomized two-segment cubic Bezier path, destroying each coin as it lands.
 * Setup stores both endpoints and then calls Play, so Play relies on source and destination being
 * set first. The caller's onComplete fires once, when coin 0 finishes. Every coin gets its own
 * random duration and delay, so other coins may still be in flight at that moment.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

public class CoinRewardFlow : MonoBehaviour
{
    public RectTransform coinPrefabUI;

    private Vector3 source;
    private Vector3 destination;

    public void Setup(Vector3 source, Vector3 destination, Action onComplete)
    {
        this.source = source;
        this.destination = destination;

        Play(onComplete);
    }

    public void Play(Action onComplete)
    {
        const float distanceRight = 2f;
        const float distanceUp = 1f;

        int coinCount = 15;
        for (int i = 0; i < coinCount; i++)
        {
            // insideUnitCircle gives a Vector2 inside a disc of radius 1. Scaled by 0.4 and
            // widened to a Vector3 with z 0, it places each coin, after adding source, within 0.4
            // units of source and at source's depth.
            Vector3 randomCoinSource = UnityEngine.Random.insideUnitCircle * 0.4f;
            randomCoinSource += source;
            var coin = Instantiate(coinPrefabUI, randomCoinSource, default(Quaternion), transform);
            float x = destination.x + distanceRight;
            float y = source.y + distanceUp;
            // The turning point sits 2 right of the destination's x and 1 above the source's y,
            // jittered by up to 0.5 on each axis. For example, source (0,0,0) and destination
            // (5,3,0) give a base of (7,1,0).
            Vector3 randomPosition = RandomPosition(new Vector3(x, y, source.z), -0.5f, 0.5f);


            Vector3 firstControl;
            Vector3 secondControl;
            // The control points depend on flight direction. Continuing the example with
            // randomPosition (7,1,0) and source left of destination, firstControl is (5,0,0) and
            // secondControl is (9,3,0). The right-to-left branch mirrors x and raises
            // secondControl by 1 instead of 2.
            if (source.x < destination.x)
            {
                firstControl = new Vector3(randomPosition.x - distanceRight, randomPosition.y - distanceUp, randomPosition.z);
                secondControl = new Vector3(randomPosition.x + distanceRight, randomPosition.y + 2 * distanceUp, randomPosition.z);
            }
            else
            {
                firstControl = new Vector3(randomPosition.x + distanceRight, randomPosition.y - distanceUp, randomPosition.z);
                secondControl = new Vector3(randomPosition.x - distanceRight, randomPosition.y + distanceUp, randomPosition.z);
            }

            // For DOTween CubicBezier each segment is end point then two controls, so the coins go
            // to randomPosition then destination, with randomCoinSource and firstControl, then
            // secondControl and destination as controls.
            Vector3[] path = {randomPosition, randomCoinSource, firstControl, destination, secondControl, destination};
            // The index is copied into a per-iteration local so each completion closure sees its
            // own value.
            int coinIndex = i;
            // Each coin takes 1.5 to 2 seconds with InSine easing and starts after a delay of 0 to
            // 0.1 seconds.
            coin.DOPath(path, UnityEngine.Random.Range(1.5f, 2f), PathType.CubicBezier).SetEase(Ease.InSine)
                .SetDelay(UnityEngine.Random.Range(0f, 0.1f)).OnComplete(() =>
                {
                    if (coinIndex == 0)
                    {
                        onComplete();
                    }

                    Destroy(coin.gameObject);
                });
        }
    }


    /// <summary>
    /// Offsets position by independent random amounts in [min, max] along x and y and leaves z
    /// unchanged.
    /// </summary>
    private Vector3 RandomPosition(Vector3 position, float min, float max)
    {
        return position + Vector3.right * UnityEngine.Random.Range(min, max) +
               Vector3.up * UnityEngine.Random.Range(min, max);
    }
}
