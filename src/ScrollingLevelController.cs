using System.Linq;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// On a level wider than the screen, slides the tableau left as its leftmost cards are cleared, so
/// the leftmost card in play stands where the first column started; an undone match slides it
/// back.
/// </summary>
public class ScrollingLevelController : MonoBehaviour
{
    public float scrollDuration = 0.5f;

    private GameController gameController;
    private float firstColumnX;
    private float startX;

    public void Init(GameController gameController)
    {
        this.gameController = gameController;
        firstColumnX = LeftmostCardX();
        startX = gameController.gamePresenter.tableau.localPosition.x;
        gameController.AddOnDiscardFromTableauListener((_, _) => Scroll());
    }

    /// <summary>
    /// The card is back in the tableau by now, so the scroll takes it into account.
    /// </summary>
    public void Undo(Card card)
    {
        Scroll();
    }

    /// <summary>
    /// An empty tableau leaves the last scroll as it is.
    /// </summary>
    private void Scroll()
    {
        if (gameController.TableauCards().Count == 0) return;

        gameController.gamePresenter.tableau.DOLocalMoveX(startX + firstColumnX - LeftmostCardX(), scrollDuration);
    }

    private float LeftmostCardX()
    {
        return gameController.TableauCards().Min(card => card.position.x);
    }
}
