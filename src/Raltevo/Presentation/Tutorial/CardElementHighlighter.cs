/*
 * Brings a found card to the front for a tutorial step by giving it a SortingGroup set to the
 * highlighter's sortingLayerName and sortingOrder. Clickable cards also get their front sprite's
 * layer and order raised. DeHighlight undoes this using the values Highlight saved, so it must
 * follow a Highlight on the same element.
 */
using DalreTor.HexaWord.Presentation.UserIntruction;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Rendering;

namespace Raltevo.Presentation.Tutorial
{
    public class CardElementHighlighter : ElementHighlighter
    {
        private SortingGroup sortingGroup;
        private bool hadSortingGroup;
        private int originalSortingOrder;

        private string originalSpriteSortingLayer;
        private int originalSpriteSortingOrder;
        
        public override void Highlight()
        {
            element = elementFinder.Find();
            if (element == null)
            {
                Debug.LogError("Could not found element to highlight.");
                return;
            }

            // DeHighlight destroys the group when hadSortingGroup is false and restores the saved
            // layer and order when it is true, so this flag decides how the element is put back.
            sortingGroup = TryAdd<SortingGroup>(element, out hadSortingGroup);
            
            if (hadSortingGroup)
            {
                originalSortingLayerName = sortingGroup.sortingLayerName;
                originalSortingOrder = sortingGroup.sortingOrder;
            }

            sortingGroup.sortingLayerName = sortingLayerName;
            sortingGroup.sortingOrder = sortingOrder;

            // For clickable cards, the front sprite's own layer and order are saved and then
            // raised; DeHighlight puts them back under the same clickable check.
            if (clickable)
            {
                var cardPresenter = element.GetComponent<CardPresenter>();
                var front = cardPresenter.front;
                
                originalSpriteSortingLayer = front.sortingLayerName;
                originalSpriteSortingOrder = front.sortingOrder;
                
                front.sortingLayerName = sortingLayerName;
                front.sortingOrder = sortingOrder;
            }
        }

        public override void DeHighlight()
        {
            if (element == null) { return; } 
            
            // A group added by Highlight is removed outright, leaving the element as it was
            // before.
            if (!hadSortingGroup) { DestroyImmediate(sortingGroup); }
            
            else
            {
                sortingGroup.sortingLayerName = originalSortingLayerName;
                sortingGroup.sortingOrder = originalSortingOrder;
            }

            if (clickable)
            {
                var cardPresenter = element.GetComponent<CardPresenter>();
                var front = cardPresenter.front;
                
                front.sortingLayerName = originalSpriteSortingLayer;
                front.sortingOrder = originalSpriteSortingOrder;
            }
        }
    }
}
