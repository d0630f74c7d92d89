using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Follows a horizontal ScrollRect whose content is a row of equal items, each as wide as the
/// view, and reports when the item in view changes. Items are counted from 0 at the left, where
/// the content's pivot is and its anchored x is 0; scrolling right makes it negative.
/// </summary>
public class HorizontalScrollViewController : MonoBehaviour
{
    private ScrollRect scrollRect;
    private int numberOfItems;
    private int currentItemIndex;
    private Action<int, int> onCurrentItemIndexChanged;

    public void Setup(ScrollRect scrollRect, int numberOfItems)
    {
        this.scrollRect = scrollRect;
        this.numberOfItems = numberOfItems;
        currentItemIndex = 0;
    }

    /// <summary>
    /// The listener gets the previous item index, then the current one.
    /// </summary>
    public void AddOnCurrentItemIndexChangedListener(Action<int, int> listener)
    {
        onCurrentItemIndexChanged += listener;
    }

    /// <summary>
    /// Fed by ScrollRect.onValueChanged: a normalized x of 0 shows the first item, 1 the last.
    /// </summary>
    public void OnScroll(Vector2 normalizedPosition)
    {
        int itemIndex = Mathf.Clamp(Mathf.RoundToInt(normalizedPosition.x * (numberOfItems - 1)), 0, numberOfItems - 1);
        if (itemIndex == currentItemIndex)
        {
            return;
        }

        int previousItemIndex = currentItemIndex;
        currentItemIndex = itemIndex;
        if (onCurrentItemIndexChanged != null)
        {
            onCurrentItemIndexChanged(previousItemIndex, itemIndex);
        }
    }

    /// <summary>
    /// The content's anchored x with the last item in view.
    /// </summary>
    public float MinScrollAnchoredPosition()
    {
        return -(numberOfItems - 1) * ItemWidth();
    }

    /// <summary>
    /// The content's anchored x that centres the item in the view, kept within the scroll range.
    /// </summary>
    public float GetScrollAnchoredPositionOfItem(RectTransform item)
    {
        float itemX = scrollRect.content.InverseTransformPoint(item.position).x;
        return Mathf.Clamp(ItemWidth() / 2 - itemX, MinScrollAnchoredPosition(), 0);
    }

    private float ItemWidth()
    {
        return scrollRect.content.sizeDelta.x / numberOfItems;
    }
}
