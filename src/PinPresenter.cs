/*
 * Moves a pin image to a map node, either instantly or along a curved DOTween path after a short
 * scheduled delay, and calls the caller's callback once the pin arrives.
 */
using DG.Tweening;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Unity;
using System;
using UnityEngine;

public class PinPresenter : MonoBehaviour
{
    private const float BEZIER_CONTROL_VECTORS_SIZE_CONSTANT = 4;
    private const float MIN_DISTANCE = 0.001f;
    public Transform pinImage;

    public void SetPinPosition(Transform destination)
    {
        pinImage.position = destination.position;
    }

    private void MovePinFromTo(Transform source, Transform destination, Action onFinish)
    {
        Vector3 srcPosition = source.position;
        Vector3 dstPosition = destination.position;

        if (Vector3.Distance(srcPosition, dstPosition) < MIN_DISTANCE)
        {
            onFinish();
            return;
        }

        int direction = (dstPosition.x - srcPosition.x) < 0 ? -1 : 1;
        // The control points sit a quarter of the horizontal gap sideways and upward from each
        // end: src x 0 and dst x 8 give offset 2, so the curve arcs above both ends.
        float offset = Mathf.Abs((dstPosition.x - srcPosition.x) / BEZIER_CONTROL_VECTORS_SIZE_CONSTANT);

        Vector3 firstControlPoint = new Vector3(srcPosition.x + (direction * offset), srcPosition.y + offset, srcPosition.z);
        Vector3 secondControlPoint = new Vector3(dstPosition.x - (direction * offset), dstPosition.y + offset, dstPosition.z);
        Vector3[] pathArray = { dstPosition, firstControlPoint, secondControlPoint };
        // The tween starts from the pin's current position; source only shapes the curve and the
        // distance check.
        pinImage.DOPath(pathArray, 0.7f, PathType.CubicBezier, PathMode.Full3D, 10, null).SetEase(Ease.Linear).OnComplete(() => onFinish());
    }

    public void MovePinFromTo(Transform source, Transform destination, Action onFinish, float delay = 0.1f)
    {
        // With three arguments the lambda binds to the private overload, so the pin moves once
        // instead of rescheduling itself.
        ServiceLocator.Find<UnityClock>().Schedule(delay, () => MovePinFromTo(source, destination, onFinish), this);
    }
}
