/*
 * Popup version of the coin flight: spawns fifteen coins near a source, flies each one to a
 * destination along a randomized two-segment cubic Bezier path, and destroys it on arrival. Setup
 * stores the endpoints, starts Play and returns the popup for chaining. When coin 0 lands, the
 * caller's onComplete runs and the popup closes itself with Back. Because durations and delays are
 * random, the other coins may land before or after that.
 */
using System;
using DG.Tweening;
using SeganX;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

public class Popup_CoinRewardFlow : UIState
{
    public RectTransform coinPrefabUI;
    public Transform contentParent;

    private Vector3 source;
    private Vector3 destination;

    public Popup_CoinRewardFlow Setup(Vector3 source, Vector3 destination, Action onComplete)
    {
        this.source = source;
        this.destination = destination;

        Play(onComplete);
        return this;
    }

    public void Play(Action onComplete)
    {
        const float distanceRight = 2f;
        const float distanceUp = 1f;

        int coinCount = 15;
        for (int i = 0; i < coinCount; i++)
        {
            Vector3 randomCoinSource = UnityEngine.Random.insideUnitCircle * 0.4f;
            randomCoinSource += source;
            // Coins are parented under contentParent rather than the popup root.
            var coin = Instantiate(coinPrefabUI, randomCoinSource, default(Quaternion), contentParent);
            float x = destination.x + distanceRight;
            float y = source.y + distanceUp;
            // The base turning point is 2 right of the destination and 1 above the source,
            // jittered by up to 0.5 per axis. Source (0,0,0) and destination (5,3,0) give (7,1,0)
            // before jitter.
            Vector3 randomPosition = RandomPosition(new Vector3(x, y, source.z), -0.5f, 0.5f);


            Vector3 firstControl;
            Vector3 secondControl;
            // For left-to-right flights, firstControl sits 2 left of and 1 below the turning
            // point, and secondControl 2 right of and 2 above it. The other direction mirrors x
            // and lifts secondControl by only 1.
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

            // Two cubic segments, each given as an end point followed by two controls: the first
            // goes to randomPosition, the second on to destination.
            Vector3[] path = {randomPosition, randomCoinSource, firstControl, destination, secondControl, destination};
            int coinIndex = i;
            coin.DOPath(path, UnityEngine.Random.Range(1.5f, 2f), PathType.CubicBezier).SetEase(Ease.InSine)
                .SetDelay(UnityEngine.Random.Range(0f, 0.1f)).OnComplete(() =>
                {
                    if (coinIndex == 0)
                    {
                        // onComplete runs before Back, so it acts while the popup is still open.
                        onComplete();
                        Back();
                    }

                    Destroy(coin.gameObject);
                });
        }
    }


    /// <summary>
    /// Adds independent random offsets in [min, max] on x and y and keeps z.
    /// </summary>
    private Vector3 RandomPosition(Vector3 position, float min, float max)
    {
        return position + Vector3.right * UnityEngine.Random.Range(min, max) +
               Vector3.up * UnityEngine.Random.Range(min, max);
    }
}
