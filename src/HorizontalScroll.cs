/*
 * Moves a horizontal row of UI items one step left or right with two buttons, easing the panel's
 * anchored x toward a target. Start adds the panel's children to items and resets the row. Update
 * resets it again whenever the child count changes, which puts the panel back at x 0. Each step is
 * the panel width divided by the child count, plus offset. Clicks stop moving the row once it
 * reaches either end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class HorizontalScroll : MonoBehaviour
{
    /// <summary>
    /// itemsPos is the target x that the panel eases toward, not its current x.
    /// </summary>
    private float itemsWidth = 0;
    private float itemsCount = 0;
    private float itemsPos = 0;
    public float dragSpeed = 5;

    public float offset = 0;

    public RectTransform itemsPanel;
    public List<RectTransform> items = new List<RectTransform>();
    public RectTransform parentWithMask;

    public Button leftBtn, rightBtn;

    void Start()
    {
        leftBtn.onClick.AddListener(() => { LeftDrag_OnClick(); });
        rightBtn.onClick.AddListener(() => { RightDrag_OnClick(); });

        foreach (RectTransform t in itemsPanel)
            items.Add(t);

        ReloadData();
        if (items.Count > 1)
            print(items[1].anchoredPosition.x - items[0].anchoredPosition.x);
    }

    private void Update()
    {
        if (itemsCount != itemsPanel.childCount)
            ReloadData();
    }

    void ReloadData()
    {
        itemsCount = itemsPanel.childCount;
        itemsWidth = itemsPanel.sizeDelta.x;

        itemsPos = 0;
        itemsPanel.anchoredPosition = new Vector2(0, itemsPanel.anchoredPosition.y);
    }

    void LeftDrag_OnClick()
    {
        // With a panel 1000 wide and 5 children, the step is 200 plus offset. leftSide is the
        // negative of how far the panel overhangs the mask: a 600-wide mask gives -400, and left
        // steps stop once the target reaches it.
        float itemDistance = itemsWidth / itemsCount;

        float leftSide = (itemsWidth - parentWithMask.sizeDelta.x) * -1;
        if (itemsPos > leftSide)
        {
            itemsPos -= itemDistance + offset;
            // Earlier coroutines are stopped first so two eases never pull the panel toward
            // different targets.
            StopAllCoroutines(); StartCoroutine(DragingLerp(itemsPanel, itemsPos, Direction.Left));
        }

        print(itemsPos);
    }

    void RightDrag_OnClick()
    {
        float itemDistance = itemsWidth / itemsCount;

        // The right end is the start position at x 0, and a right step is allowed only while the
        // target is more than 3 units left of it.
        if (itemsPos < -3)
        {
            itemsPos += itemDistance + offset;
            StopAllCoroutines(); StartCoroutine(DragingLerp(itemsPanel, itemsPos, Direction.Right));
        }

        print(itemsPos);
    }

    public enum Direction { Left, Right }
    IEnumerator DragingLerp(RectTransform rect, float target, Direction dir)
    {
        // The starting 100 only makes the loop run at least once.
        var distance = 100f;

        // Each frame moves the panel by a Time.deltaTime * dragSpeed fraction of the remaining
        // gap, about 8% at 60 fps with dragSpeed 5. The gap is measured in the direction of
        // travel, so the loop also ends on overshoot.
        while (distance > 0.2f)
        {
            float lerp = Mathf.Lerp(rect.anchoredPosition.x, target, Time.deltaTime * dragSpeed);
            print(lerp);
            rect.anchoredPosition = new Vector2(lerp, itemsPanel.anchoredPosition.y);

            yield return new WaitForEndOfFrame();

            distance = 0;
            if (dir == Direction.Right)
                distance = target - rect.anchoredPosition.x;
            else
                distance = rect.anchoredPosition.x - target;

        }
    }
}
