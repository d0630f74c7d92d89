using System;
using System.Collections.Generic;

/// <summary>
/// Flies the flower of every matched flower card to its bird. The bird leaves the tableau with the
/// match that brings its last flower, so a win can count on it at once, and flies out when that
/// flower lands. Undoing such a match brings the flower, and the bird, back.
/// </summary>
public class BirdController
{
    private GamePresenter gamePresenter;
    private GameController gameController;
    /// <summary>
    /// Birds by card id, kept after they fly out so an undo can find them.
    /// </summary>
    private readonly Dictionary<int, BirdCard> birds = new Dictionary<int, BirdCard>();

    public void Setup(GamePresenter gamePresenter, GameController gameController)
    {
        this.gamePresenter = gamePresenter;
        this.gameController = gameController;

        foreach (var card in gameController.TableauCards())
        {
            if (card is BirdCard bird)
            {
                birds.Add(bird.id, bird);
            }
        }

        gameController.AddOnDiscardFromTableauListener(CollectFlower);
        gameController.AddOnUndoDiscardFromTableauListener(UndoCollectFlower);
    }

    private void CollectFlower(Card card, Action onComplete)
    {
        if (!card.isFlower) return;

        var bird = birds[card.birdCardId];
        var birdPresenter = gamePresenter.GetCardPresenterOf(bird);
        bird.collectedFlowers++;
        var isBirdLeaving = bird.collectedFlowers == bird.requiredFlowers;
        if (isBirdLeaving)
        {
            gameController.RemoveCardFromTableau(bird);
        }

        gamePresenter.ShowCollectingFlowerAnimation(gamePresenter.GetCardPresenterOf(card), () =>
        {
            if (isBirdLeaving)
            {
                gamePresenter.ShowBirdFlyingOutAnimation(birdPresenter);
            }
        });
    }

    private void UndoCollectFlower(Card card)
    {
        if (!card.isFlower) return;

        var bird = birds[card.birdCardId];
        var hasBirdLeft = bird.collectedFlowers == bird.requiredFlowers;
        bird.collectedFlowers--;
        if (hasBirdLeft)
        {
            gameController.UndoFlyOutBirdCard(bird);
        }
        else
        {
            gamePresenter.GetCardPresenterOf(bird).birdCardIcon.UndoCollectFlower();
        }
    }
}
