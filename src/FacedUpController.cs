using System.Collections.Generic;
using Norbevex.Foundation.Base;
using UnityEngine;

/**
 * This controller is supposed to draw already existent cards on board in a faced up manner.
 * ONLY purple X card is considered and the rest is ignored.
 */
public class FacedUpController
{
    /// <summary>
    /// A set, so cards that are equal under Card's equality are kept once; repeated Setup calls add
    /// to it.
    /// </summary>
    private HashSet<Card> cards = new HashSet<Card>();
    private GamePresenter gamePresenter;

    public void Init(GamePresenter gamePresenter)
    {
        this.gamePresenter = gamePresenter;
    }

    /// <summary>
    /// Reads the current level's card priorities, so a level must already be loaded.
    /// </summary>
    public void Setup()
    {
        foreach (var levelCard in ServiceLocator.Find<LevelManager>().CurrentLevel().config.cardPriorities)
        {
            var cardType = levelCard.GetCardType();
            // Exact type match: subclasses of PurpleXCard are not collected.
            if (cardType == typeof(PurpleXCard))
            {
                cards.Add(levelCard.ConvertToGameCard());
            }
        }
    }

    public void CheckForFacedUpCards()
    {
        
    }
}
