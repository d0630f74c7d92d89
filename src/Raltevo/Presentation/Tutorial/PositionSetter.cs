/*
 * Stores RectTransform anchors and an anchored position. GetPositionFromTransform copies them from
 * baseRectTransform, doing nothing when it is unset, and SetRectTransformData writes them onto a
 * given RectTransform.
 */
using UnityEngine;

namespace Raltevo.Presentation.Tutorial
{
    public class PositionSetter : MonoBehaviour
    {
        public RectTransform baseRectTransform;
        public string getPositionButton;

        public Vector3 targetPosition;
        public Vector2 anchorMin;
        public Vector2 anchorMax;


        public void SetRectTransformData(RectTransform rectTransform)
        {
            rectTransform.anchorMin = anchorMin;
            rectTransform.anchorMax = anchorMax;
            // targetPosition is a Vector3, so assigning it to the Vector2 anchoredPosition drops
            // its z.
            rectTransform.anchoredPosition = targetPosition;
        }

        public void GetPositionFromTransform()
        {
            if (baseRectTransform == null) { return; }
            
            anchorMin = baseRectTransform.anchorMin;
            anchorMax = baseRectTransform.anchorMax;
            targetPosition = baseRectTransform.anchoredPosition;
        }
    }
}
