/*
 * Scrolls a map horizontally by setting its RectTransform's anchored X, clamped to [minX, maxX],
 * with Y held at its starting value. Setup must run before any drag, since it caches the rect, the
 * root canvas scale factor and that Y.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;


public class MapHorizontalScroll : MonoBehaviour, IDragHandler
{
    public float speed = 1f;
    public float minX;
    public float maxX;
    float scaleFactor;
    float anchoredPositionY;
    private RectTransform rectTransform;

    public void Setup() {
        rectTransform =  transform.AsRectTransform();
        // Pointer deltas are in screen pixels, so dividing by this factor turns them into canvas
        // units.
        scaleFactor = rectTransform.root.GetComponent<Canvas>().scaleFactor;
        anchoredPositionY = rectTransform.anchoredPosition.y;
        Drag(maxX * scaleFactor);
    }

    public void OnDrag(PointerEventData eventData) {
        Drag(eventData.delta.x);
    }

    void Drag(float delta) {
        var x = ClampedDelta(delta);
        rectTransform.anchoredPosition = new Vector2(x, anchoredPositionY);
    }


    void DragByTween(float delta) {
        // Unlike ClampedDelta, this treats the value as an absolute target rather than an offset
        // from the current X.
        var x =Mathf.Clamp(speed * (delta / scaleFactor), minX, maxX);
        rectTransform.DOAnchorPosX(x, 1f);
    }
    float ClampedDelta(float delta) {
        return Mathf.Clamp(rectTransform.anchoredPosition.x + speed * (delta / scaleFactor), minX, maxX);
    }
    public void ScrollToPosition(Vector2 anchoredPosition) {
        // The target is the negated position: for x 200 and speed 1, the map tweens toward -200.
        var delta = Vector2.zero-anchoredPosition;
        DragByTween(delta.x*scaleFactor);
    }
}
