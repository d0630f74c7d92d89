/*
 * A tutorial entry that holds an id and a popup prefab and passes its context and event conditions
 * to BasicTutorial. Activate stores the manager and opens the prefab as a TutorialSuite popup,
 * initialized with this handler. MarkAsComplete then reports completion to that same manager.
 */
using Norbevex.Foundation.Base;
using SeganX;

public class TutorialHandler : BasicTutorial
{
    private readonly string id;
    private readonly TutorialSuite contentPrefab;
    private TutorialManager tutorialManager;

    public TutorialHandler(string id, TutorialSuite contentPrefab, GameContexCondition contextCondition, GameEventCondition eventCondition) : base(
        contextCondition, eventCondition)
    {
        this.id = id;
        this.contentPrefab = contentPrefab;
    }

    /// <summary>
    /// Relies on Activate having run first, because tutorialManager is only assigned there.
    /// </summary>
    public void MarkAsComplete()
    {
        tutorialManager.MarkAsCompleted(this);
    }

    public override void Activate(TutorialManager tutorialManager)
    {
        this.tutorialManager = tutorialManager;
        ServiceLocator.Find<UIManager>().OpenPopup<TutorialSuite>(contentPrefab.gameObject).InitContent(this);
    }

    public string ID()
    {
        return id;
    }
}
