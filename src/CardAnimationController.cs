/*
 * Flies a card's presenter into the discard pile with DOTween and then files it as the newest
 * discard. From the tableau, a card takes a Bezier arc to above the pile and then settles on it at
 * a speed matched to the arc. A connected card moves straight there, and a deck card slides to its
 * local origin. Every path ends the same way: the card gets the "Discard" layer and the current
 * GamePresenter.targetOrderOffset as its sorting order, and that shared counter is incremented
 * before onComplete runs.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class CardAnimationController : MonoBehaviour
{
    public CardPresenter presenter;

    public AnimationPlayer animPlayer;

    /// <summary>
    /// The path starts from the card's current position. For example, with the card at x=0 and the
    /// pile at x=4, the arc peaks 2.5 units higher at x=2 and comes down at x=4, still at the
    /// card's own height and z.
    /// </summary>
    public void DiscardFromTableau(Transform discardPile, float length, Action onComplete)
    {
        Vector3 startPoint = presenter.transform.position;
        Vector3 secondPoint = startPoint;

        // thirdPoint
        var thirdPointX = (discardPile.position.x + presenter.transform.position.x) / 2;
        Vector3 thirdPoint = new Vector3(thirdPointX, startPoint.y + 2.5f, startPoint.z);

        // forthPoint
        Vector3 forthPoint = new Vector3(startPoint.x, thirdPoint.y, startPoint.z);

        // fifthPoint
        Vector3 fifthPoint = new Vector3(discardPile.position.x, startPoint.y, startPoint.z);

        // sixthPoint
        Vector3 sixthPoint = new Vector3(fifthPoint.x, thirdPoint.y, startPoint.z);
        // seventhPoint
        Vector3 seventhPoint = fifthPoint;

        // DOTween reads cubic Bezier waypoints in groups of three, a point followed by its two
        // control points. So this order means the arc to thirdPoint is shaped by start and
        // forthPoint, and the arc to fifthPoint by sixthPoint and seventhPoint.
        Vector3[] waypoints =
        {
            thirdPoint,
            secondPoint,
            forthPoint,
            fifthPoint,
            sixthPoint,
            seventhPoint,
        };

        var tween = presenter.transform.DOPath(waypoints, length, PathType.CubicBezier, PathMode.Full3D, 10)
            .SetEase(Ease.Linear);
        presenter.transform.DORotate(Vector3.zero, length);
        // The path must be initialised before PathLength can report the real length of the curve.
        tween.ForceInit();
        var pathLength = tween.PathLength();
        // This is the arc's average speed in units per second, so the final settling move matches
        // the pace of the arc.
        var speed = pathLength / length;

        tween.OnComplete(() =>
        {
            // Each discard is placed 0.0001 units lower in z per offset step than the one before,
            // so newer cards sit in front. For example, offset 3 moves it to z - 0.0003.
            presenter.transform.DOMove(discardPile.position + GamePresenter.targetOrderOffset * -0.0001f * Vector3.forward, speed, false).SetSpeedBased().SetEase(Ease.OutQuart).OnComplete(() =>
            {
                presenter.sortingGroup.sortingLayerName = "Discard";
                presenter.sortingGroup.sortingOrder = GamePresenter.targetOrderOffset;
                // The order is assigned first and then incremented, so the next discarded card
                // draws above this one.
                GamePresenter.targetOrderOffset++;
                onComplete();
            });

            if (presenter.card is BigCard)
            {
                presenter.transform.DOScale(GamePresenter.BigCardScaleDown, speed).SetSpeedBased().SetEase(Ease.OutQuart);
            }
        });
    }

    /// <summary>
    /// Unlike DiscardFromTableau, this takes a straight move lasting `length` seconds, and it also
    /// resets the rotation of the inner animation transform.
    /// </summary>
    public void DiscardConnectedCardFromTableau(Transform discardPile, float length, Action onComplete)
    {
        presenter.transform.DORotate(new Vector3(0, 0, 0), length);
        presenter.rootAnimationTransform.DORotate(new Vector3(0, 0, 0), length);

        presenter.transform.DOMove(discardPile.position + GamePresenter.targetOrderOffset * -0.0001f * Vector3.forward, length, false).OnComplete(() =>
        {
            presenter.sortingGroup.sortingLayerName = "Discard";
            presenter.sortingGroup.sortingOrder = GamePresenter.targetOrderOffset;
            GamePresenter.targetOrderOffset++;
            onComplete();
        });

        if (presenter.card is BigCard)
        {
            presenter.transform.DOScale(GamePresenter.BigCardScaleDown, length).SetSpeedBased().SetEase(Ease.OutQuart);
        }
    }

    /// <summary>
    /// The card moves linearly to its parent's local origin, with no arc and no rotation.
    /// </summary>
    public void DiscardFromDeck(float length, Action onComplete)
    {
        presenter.transform.DOLocalMove(Vector3.zero, length).SetEase(Ease.Linear).OnComplete(() =>
        {
            presenter.sortingGroup.sortingLayerName = "Discard";
            presenter.sortingGroup.sortingOrder = GamePresenter.targetOrderOffset;
            GamePresenter.targetOrderOffset++;
            onComplete();
        });
    }
}
