// Stands in for the interactive side of UnityEngine.UI: Selectable (interactable, also through the
// CanvasGroups above it), Button (a click invokes onClick), Slider (value and onValueChanged) and
// ScrollRect (content and normalized position with onValueChanged; no scrolling physics).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerUpHandler
    {
        public bool interactable = true;

        // A disabled CanvasGroup above blocks interaction, up to one that ignores its parents.
        public virtual bool IsInteractable()
        {
            for (Transform node = transform; node != null; node = node.parent)
            {
                CanvasGroup group = node.GetComponent<CanvasGroup>();
                if (group != null && group.enabled)
                {
                    if (!group.interactable)
                    {
                        return false;
                    }
                    if (group.ignoreParentGroups)
                    {
                        break;
                    }
                }
            }
            return interactable;
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// eventData is ignored here, so a null event or any pointer button clicks. Unity's Button
        /// reacts only to the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                onClick.Invoke();
            }
        }

        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    // The value runs from 0 to 1.
    public class Slider : Selectable
    {
        public SliderEvent onValueChanged = new SliderEvent();
        [SerializeField]
        private float m_Value;

        public float value
        {
            get { return m_Value; }
            set
            {
                // Unity clamps to minValue and maxValue (0 and 1 by default) and can round to
                // whole numbers. This stub always clamps to 0 to 1.
                float clamped = Mathf.Clamp(value, 0, 1);
                if (clamped != m_Value)
                {
                    m_Value = clamped;
                    onValueChanged.Invoke(clamped);
                }
            }
        }

        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        [SerializeField]
        private Vector2 m_NormalizedPosition;

        public float horizontalNormalizedPosition
        {
            get { return m_NormalizedPosition.x; }
            set { Move(new Vector2(value, m_NormalizedPosition.y)); }
        }

        public float verticalNormalizedPosition
        {
            get { return m_NormalizedPosition.y; }
            set { Move(new Vector2(m_NormalizedPosition.x, value)); }
        }

        private void Move(Vector2 position)
        {
            if (position.x != m_NormalizedPosition.x || position.y != m_NormalizedPosition.y)
            {
                m_NormalizedPosition = position;
                onValueChanged.Invoke(position);
            }
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }
    }
}
