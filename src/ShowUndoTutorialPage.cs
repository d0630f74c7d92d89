/*
 * Tutorial page that waits for UndoGameEvent, unsubscribes, and then either advances or steps back
 * a page.
 */
using Raltevo.Gameplay.Events;
using Norbevex.Foundation.Base;

public class ShowUndoTutorialPage : TutorialPage, EventListener
{
    /// <summary>
    /// Chooses the direction after an undo: true goes to the next page, false goes to the previous
    /// page.
    /// </summary>
    public bool isHintType;
    
    public override void UpdateUI()
    {
    }

    protected override void InternalStartPage()
    {
        ServiceLocator.Find<EventManager>().Register(this);
    }

    public void OnEvent(GameEvent evt, object sender)
    {
        if (evt is UndoGameEvent)
        {
            ServiceLocator.Find<EventManager>().UnRegister(this);
            if (isHintType)
            {
                suite.GoToNextPage();
            }
            else
            {
                suite.GoToPreviousPage();
            }
        }
    }
}
