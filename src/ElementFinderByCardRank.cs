/*
 * Returns the GameObject of the face-up card presenter that GamePresenter reports for the
 * configured cardRank.
 */
using DalreTor.HexaWord.Presentation.UserIntruction;
using UnityEngine;

public class ElementFinderByCardRank : ElementFinder
{
    public int cardRank;

    public override GameObject Find()
    {
        return FindObjectOfType<GamePresenter>().GetFacedUpCardPresenterWithRankOf(cardRank)
            .gameObject;
    }
}
