/*
 * Tutorial page that listens for game events once it starts and moves the suite on when they
 * arrive. With special text enabled, matching a card of rank 11 goes to the next page. A wrong
 * discard from the deck also goes to the next page, and the end of the level finishes the
 * tutorial. GoToDiscardHintPage jumps ahead by a configured offset.
 */
using Norbevex.Foundation.Base;
using UnityEngine;

public class MatchHintTutorialPage : TutorialPage, EventListener
{
    /// <summary>
    /// Relative page offset that GoToDiscardHintPage passes to the suite.
    /// </summary>
    public int discardPageOffset;
	public bool isSpecialTextAvailable = true;


	private EventManager eventManager;

    protected override void InternalStartPage()
    {
        eventManager = ServiceLocator.Find<EventManager>();
        eventManager.Register(this);
    }

    public void GoToDiscardHintPage()
    {
        suite.GoToNextIndexOffset(discardPageOffset);
    }

    public override void UpdateUI()
    {
    }

    public void OnEvent(GameEvent evt, object sender)
    {
        // With special text enabled, a match event never reaches the switch below; a match of any
        // rank other than 11 is simply ignored.
        if (isSpecialTextAvailable && evt is MatchCardGameEvent)
        {
	        var matchCardPresenter = ServiceLocator.Find<GameController>().GetMatchCardPresenter();
            // Unity's implicit bool check on a component treats a null or destroyed presenter as
            // absent.
            if (matchCardPresenter &&  matchCardPresenter.card.rank == 11)
            {
                eventManager.UnRegister(this);
                suite.GoToNextPage();
            }
        }
        else
        {
            switch (evt)
            {
                case DiscardFromDeckWronglyGameEvent _:
                    eventManager.UnRegister(this);
                    suite.GoToNextPage();
                    break;
                // Ending the level, won or lost, finishes the whole tutorial rather than moving to
                // another page.
                case LevelFinishGameEvent _:
                    eventManager.UnRegister(this);
                    suite.FinishTutorial();
                    break;
            }
        }
    }
}
