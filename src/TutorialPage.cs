/*
 * Base for one tutorial page that a TutorialSuite opens and closes.
 */
using Norbevex.Foundation.Base;
using SeganX;
using UnityEngine;
using UnityEngine.Events;

public abstract class TutorialPage : UIState
{
    public UnityEvent OnPageOpened;
    public UnityEvent OnPageClosed;

    public int tutorialStep;
    public string pageName;
    public string pageSource;
    public string activityType;
    public int levelId;
    #region Fields
    
    protected TutorialSuite suite;
    
    #endregion

    #region Methods
    
    public abstract void UpdateUI();
    protected abstract void InternalStartPage();
    /// <summary>
    /// The suite is stored before InternalStartPage runs, so subclasses can use it there, and
    /// listeners hear of the opening only after setup.
    /// </summary>
    public void StartPage(TutorialSuite suite) {
        this.suite = suite;
        InternalStartPage();
        OnPageOpened.Invoke();
    }
    public void ClosePage() {
        OnPageClosed.Invoke();
        // Closing fires the local event first, then sends a TutorialEvent with the page's step,
        // name, source and activity type.
        ServiceLocator.Find<EventManager>().Propagate(new TutorialEvent(tutorialStep, pageName, pageSource, activityType),this);
    }
    public void SetVisible(bool isVisible) {
        gameObject.SetActive(isVisible);
    }
    /// <summary>
    /// Left empty, so a back action does nothing while a tutorial page is active.
    /// </summary>
    public override void Back() {
        return;
    }
    
    #endregion
}
