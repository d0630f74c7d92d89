/*
 * Tutorial page that waits for a discard from the deck, then unsubscribes and moves back
 * mainTutorialPageOffset pages in the suite.
 */
using Norbevex.Foundation.Base;

public class ShowDeckDiscardTutorialPage : TutorialPage, EventListener
{
    public int mainTutorialPageOffset;

    protected override void InternalStartPage()
    {
        ServiceLocator.Find<EventManager>().Register(this);
    }

    public override void UpdateUI()
    {
    }

    public void OnEvent(GameEvent evt, object sender)
    {
        if (evt is DiscardFromDeckGameEvent)
        {
            ServiceLocator.Find<EventManager>().UnRegister(this);
            suite.GoToPreviousIndexOffset(mainTutorialPageOffset);
        }
    }
}
