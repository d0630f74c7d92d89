/*
 * Returns the GameObject of the card presenter that the scene's GamePresenter returns for the
 * serialized cardId.
 */
using DalreTor.HexaWord.Presentation.UserIntruction;
using UnityEngine;

public class ElementFinderByCardId : ElementFinder
{
    public int cardId;

    public override GameObject Find()
    {
        return FindObjectOfType<GamePresenter>().GetCardPresenterOf(cardId)
            .gameObject;
    }
}
