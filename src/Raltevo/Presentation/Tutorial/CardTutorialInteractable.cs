/*
 * Intercepts one click on a card. OverwriteCallback saves the card's onClick and replaces it with
 * OnClicked. OnClicked puts the saved handler back, calls it with the card, then runs the tutorial
 * callback.
 */
using System;
using UnityEngine;

namespace Raltevo.Presentation.Tutorial
{
    public class CardTutorialInteractable : TutorialInteractable
    {
        public CardPresenter cardPresenter;

        private Action callback;
        private Action<Card> cardCallback;
        
        public override void OverwriteCallback(Action callback)
        {
            this.callback = callback;
            cardCallback = cardPresenter.card.onClick;
            cardPresenter.card.onClick = OnClicked;
        }

        private void OnClicked(Card card)
        {
            cardPresenter.card.onClick = cardCallback;
            cardPresenter.card.onClick(card);
            callback();
        }
    }
}
