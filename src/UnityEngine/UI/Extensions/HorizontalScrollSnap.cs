/*
 * Snaps a horizontal ScrollRect to discrete child positions, where item index i maps to normalized
 * position i/(childCount-1). Setup must run first: it caches the ScrollRect, stores the allowed
 * index range and both callbacks, and wires the optional arrow buttons. Every move goes through
 * HighlightItem, which reports the new and previous index, and then through a snap, which tweens
 * or sets the position and reports the target. During a drag the component only highlights, and
 * the snap waits until the drag ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using System;

namespace UnityEngine.UI.Extensions
{
	[RequireComponent(typeof(ScrollRect))]
	public class HorizontalScrollSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
	{
		public Button leftButton;
		public Button rightButton;
		
		private float startScrollPosition;
		private int minIndex;
		private int maxIndex;
		private int currentItemIndex;
		private int previousItemIndex;

		private ScrollRect scrollRect;

		private Action<int, int> onHighlight;
		private Action<int> onSnap;

		public void Setup(int minIndex, int maxIndex, Action<int, int> highlightCallback, Action<int> snapCallback)
		{
			this.minIndex = minIndex;
			this.maxIndex = maxIndex;
			this.onHighlight = highlightCallback;
			this.onSnap = snapCallback;

			scrollRect = GetComponent<ScrollRect>();
			// -1 means nothing is selected yet, so the first highlight reports -1 as the previous
			// index.
			previousItemIndex = -1;
			currentItemIndex = -1;

			if(leftButton != null)
				leftButton.onClick.AddListener(PreviousItem);
			if(rightButton != null)
				rightButton.onClick.AddListener(NextItem);
		}

		public void GoToIndex(int index)
		{
			HighlightItem(index);
			SnapToItem(index);
		}

		public void GoToIndexImmediately(int index)
		{
			HighlightItem(index);
			SnapToItemImmediately(index);
		}

		public void Reset()
		{
			HighlightItem(minIndex);
			// HighlightItem has just set currentItemIndex to minIndex, so the snap goes there.
			SnapToItem(currentItemIndex);
		}

		public void NextItem()
		{
			// maxIndex works as an exclusive bound: with maxIndex 5, the index stops at 4.
			if (currentItemIndex < scrollRect.content.childCount - 1 && currentItemIndex < maxIndex - 1)
			{
				HighlightItem(currentItemIndex + 1);
				SnapToItem(currentItemIndex);
			}
		}

        public void PreviousItem()
        {
			// The index stops at 0 and at minIndex, whichever is larger.
			if (currentItemIndex > 0 && currentItemIndex > minIndex)
			{
				HighlightItem(currentItemIndex - 1);
				SnapToItem(currentItemIndex);
			}
        }

        private void HighlightItem(int index)
        {
        	previousItemIndex = currentItemIndex;
        	currentItemIndex = index;
			onHighlight(currentItemIndex, previousItemIndex);
        }

        private void SnapToItem(int index)
        {
        	// With 5 children, index 2 maps to 2/4 = 0.5 and tweens there over 0.3 seconds.
        	scrollRect.DOHorizontalNormalizedPos((float)index / (scrollRect.content.childCount - 1), 300f / 1000f);

        	onSnap(index);
        }

        private void SnapToItemImmediately(int index)
        {
        	scrollRect.horizontalNormalizedPosition = (float)index / (scrollRect.content.childCount - 1);

        	onSnap(index);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
        	startScrollPosition = scrollRect.horizontalNormalizedPosition;
		}

		public void OnDrag(PointerEventData eventData)
		{
			// Picks the nearest item: with 5 children, position 0.6 gives 2.4, which rounds to 2.
			int dragIndex = Mathf.RoundToInt(scrollRect.horizontalNormalizedPosition * (scrollRect.content.childCount - 1));
			if (dragIndex < 0 || dragIndex > scrollRect.content.childCount - 1)
			{
				return;
			}

			// Positions outside the allowed range keep the last valid highlight.
			if (dragIndex < minIndex || dragIndex > maxIndex - 1)
			{
				return;
			}

			if (dragIndex != currentItemIndex)
			{
				HighlightItem(dragIndex);
			}
		}

        public void OnEndDrag(PointerEventData eventData)
        {
        	// Snaps to the last highlighted item, not to where the drag was released.
        	SnapToItem(currentItemIndex);
        }
    }
}
