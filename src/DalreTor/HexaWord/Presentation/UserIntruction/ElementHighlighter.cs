/*
 * Lifts a UI element found by elementFinder above the rest of the UI by giving it its own Canvas
 * with overridden sorting, plus a GraphicRaycaster and a CanvasGroup, and later undoes that.
 * Highlight records which of these components were already on the element and their prior
 * settings. DeHighlight reads those records to destroy only what Highlight added and to restore
 * the rest, so it relies on Highlight having run first on the same element.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DalreTor.HexaWord.Presentation.UserIntruction
{
    public class ElementHighlighter : MonoBehaviour
    {
        public ElementFinder elementFinder;

        public bool clickable;
        public string sortingLayerName;
        public int   sortingOrder;

        protected GameObject element;

        private Canvas        canvas;
        private CanvasGroup   canvasGroup;
        private GraphicRaycaster raycaster;

        /// <summary>
        /// These flags tell DeHighlight whether to restore a component's earlier settings or to
        /// destroy the component.
        /// </summary>
        private bool hadCanvas;
        private bool hadCanvasGroup;
        private bool hadRaycaster;
        
        /// <summary>
        /// The saved originals are only assigned, and only meaningful, when the matching had flag
        /// is true.
        /// </summary>
        protected bool   originalOverrideSorting;
        protected string originalSortingLayerName;
        private int originalCanvasSortingOrder;
        private bool originalBlocksRaycasts;
        private bool originalIgnoreParentGroups;

        public virtual void Highlight()
        {
            element = elementFinder.Find();
            if (element == null)
            {
                Debug.LogError("Could not found element to highlight.");
                return;
            }

            canvas = TryAdd<Canvas>(element, out hadCanvas);
            if (hadCanvas)
            {
                originalOverrideSorting  = canvas.overrideSorting;
                originalSortingLayerName = canvas.sortingLayerName;
                originalCanvasSortingOrder = canvas.sortingOrder;
            }

            raycaster = TryAdd<GraphicRaycaster>(element, out hadRaycaster);
            
            canvasGroup = TryAdd<CanvasGroup>(element, out hadCanvasGroup);
            if (hadCanvasGroup)
            {
                Debug.LogWarning("Element already had CanvasGroup.", this);
                originalBlocksRaycasts = canvasGroup.blocksRaycasts;
                originalIgnoreParentGroups = canvasGroup.ignoreParentGroups;
            }

            canvas.overrideSorting = true;
            canvas.sortingLayerName = sortingLayerName;
            canvas.sortingOrder = sortingOrder;
            
            // When clickable is false, raycasts pass through the highlighted element, so it cannot
            // be clicked.
            canvasGroup.blocksRaycasts = clickable;
            // Ignoring parent groups stops an ancestor CanvasGroup that disables raycasts or
            // interaction from overriding these settings.
            canvasGroup.ignoreParentGroups = true;

            canvas.enabled = false;
            canvas.enabled = true;
        }

        /// <summary>
        /// Reuses an existing component, or adds one if there is none, and reports through hadComp
        /// whether it already existed.
        /// </summary>
        protected T TryAdd<T>(GameObject target, out bool hadComp) where T : Component
        {
            T comp = target.GetComponent<T>();
            hadComp = comp != null;
            if (comp == null)
            {
                comp = target.AddComponent<T>();
            }

            return comp;
        }

        public virtual void DeHighlight()
        {
            // This covers the case where Highlight never ran or found no element.
            if (element == null) return;
            
            if (!hadCanvasGroup)
                DestroyImmediate(canvasGroup);
            else
            {
                canvasGroup.blocksRaycasts = originalBlocksRaycasts;
                canvasGroup.ignoreParentGroups = originalIgnoreParentGroups;
            }

            // The raycaster is removed before the Canvas because GraphicRaycaster requires a
            // Canvas on the same object.
            if (! hadRaycaster)
                DestroyImmediate(raycaster);

            if (!hadCanvas)
            {
                DestroyImmediate(canvas);
                return;
            }

            canvas.sortingLayerName = originalSortingLayerName;
            canvas.overrideSorting  = originalOverrideSorting;
            canvas.sortingOrder = originalCanvasSortingOrder;
        }
    }
}
