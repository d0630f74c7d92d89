using Norbevex.Foundation.Base;
using Raltevo.Gameplay.Events;
using SeganX;

/// <summary>
/// The popup of one tutorial: shows its TutorialPage children one at a time, in hierarchy order,
/// and closes after the last one, or when the game goes back to the map, so that no tutorial
/// outlives its level.
/// </summary>
public class TutorialSuite : UIState, EventListener
{
    private TutorialPage[] pages;
    private int currentPageIndex;

    /// <summary>
    /// The tutorial counts as completed once it shows, so it is not started again even when it is
    /// left unfinished.
    /// </summary>
    public void InitContent(TutorialHandler handler)
    {
        handler.MarkAsComplete();
        ServiceLocator.Find<EventManager>().Register(this);
        pages = GetComponentsInChildren<TutorialPage>(true);
        foreach (TutorialPage page in pages)
        {
            page.SetVisible(false);
        }

        ShowPage(0);
    }

    public void GoToNextPage()
    {
        GoToPage(currentPageIndex + 1);
    }

    public void GoToPreviousPage()
    {
        GoToPage(currentPageIndex - 1);
    }

    public void GoToNextIndexOffset(int offset)
    {
        GoToPage(currentPageIndex + offset);
    }

    public void GoToPreviousIndexOffset(int offset)
    {
        GoToPage(currentPageIndex - offset);
    }

    public void FinishTutorial()
    {
        GoToPage(pages.Length);
    }

    /// <summary>
    /// The page that shows stops listening too, since it ends without the event it waits for.
    /// </summary>
    public void OnEvent(GameEvent evt, object sender)
    {
        if (evt is GameBackToMapGameEvent)
        {
            ServiceLocator.Find<EventManager>().UnRegister(pages[currentPageIndex] as EventListener);
            FinishTutorial();
        }
    }

    /// <summary>
    /// The back action goes to the page that is showing.
    /// </summary>
    public override void Back()
    {
        pages[currentPageIndex].Back();
    }

    private void GoToPage(int index)
    {
        TutorialPage page = pages[currentPageIndex];
        page.ClosePage();
        page.SetVisible(false);
        if (index >= pages.Length)
        {
            ServiceLocator.Find<EventManager>().UnRegister(this);
            Close();
            return;
        }

        ShowPage(index);
    }

    /// <summary>
    /// The index is set before the page starts, because a page may move on while starting.
    /// </summary>
    private void ShowPage(int index)
    {
        currentPageIndex = index;
        pages[index].SetVisible(true);
        pages[index].StartPage(this);
    }
}
