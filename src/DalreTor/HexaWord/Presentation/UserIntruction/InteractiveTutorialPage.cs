/*
 * Adds a tutorial step that highlights a found element and waits for the player to click it before
 * the step advances. If no highlighter is assigned, a clickable one is added that shares this
 * page's finder. If the element is missing or has no TutorialInteractable, the page is skipped.
 */
using UnityEngine;
using Raltevo.Presentation.Tutorial;

namespace DalreTor.HexaWord.Presentation.UserIntruction
{
    public class InteractiveTutorialPage : TutorialPage
    {
        public ElementFinder elementFinder;
        public ElementHighlighter elementHighlighter;

        private TutorialInteractable interactable;

        protected override void InternalStartPage()
        {
            if (elementHighlighter == null)
            {
                elementHighlighter = this.gameObject.AddComponent<ElementHighlighter>();
                // The element stays clickable so that the player's click can finish this page.
                elementHighlighter.clickable = true;
                elementHighlighter.elementFinder = elementFinder;
            }

            var element = elementFinder.Find();
            if (element == null || element.GetComponent<TutorialInteractable>() == null)
            {
                Debug.LogWarning("Component did not have TutorialInteractable", this);
                suite.GoToNextPage();
                return;
            }

            elementHighlighter.Highlight();

            interactable = element.GetComponent<TutorialInteractable>();
            // The interactable's callback is replaced, so a click removes the highlight and then
            // moves the suite on.
            interactable.OverwriteCallback(Clicked);
        }

        private void Clicked()
        {
            elementHighlighter.DeHighlight();
            suite.GoToNextPage();
        }

        public override void UpdateUI()
        {
        }
    }
}
