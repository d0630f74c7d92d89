/*
 * Tweens the attached ScrollRect vertically from startNormPos to endNormPos with DOTween, after
 * startDelay, and invokes onCompleted at the end. Play jumps to the start position at once, so the
 * view waits there during the delay.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class ScrollViewAnimator : MonoBehaviour
{
    public float startNormPos;
    public float endNormPos;
    public float duration;

    public float startDelay;

    public UnityEvent onCompleted;

    private ScrollRect scrollRect;

    private void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
    }

    public void Play()
    {
        scrollRect.verticalNormalizedPosition = startNormPos;
        scrollRect.DOVerticalNormalizedPos(endNormPos, duration).SetDelay(startDelay).OnComplete(() => onCompleted.Invoke()).Play();
    }
}
