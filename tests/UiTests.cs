/*
 * Tests tutorial UI pieces by running them headless: each test resets Headless, builds its objects
 * and services by hand, then drives them with events, calls or clicks and asserts on the outcome.
 * One test checks that a tutorial handler opens its suite only when both of its conditions hold,
 * and stops opening it after its last page. Another checks that a highlight gives an element's
 * canvas back its own sorting order. A third checks the order in which a tutorial button runs its
 * listeners and its step.
 */
using System.Collections.Generic;
using DalreTor.HexaWord.Presentation.UserIntruction;
using Norbevex.Foundation.Base;
using Raltevo.Presentation.Tutorial;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using static TestGame;

public class UiTests
{
    [Fact]
    public void ATutorialOpensOnItsEventAndLevelUntilCompleted()
    {
        Headless.Reset();
        StartServices();
        var manager = new GameObject("UIManager").AddComponent<SeganX.UIManager>();
        ServiceLocator.Register(manager);
        var levelManager = new LevelManager();
        // Levels 1 and 2 both exist, so the current level can be set to either below.
        levelManager.InitConfigs(new List<LevelConfig> { new LevelConfig { id = 1 }, new LevelConfig { id = 2 } });
        levelManager.InitData();
        ServiceLocator.Register(levelManager);
        // The suite is built on demand with a single page, so that page's GoToNextPage finishes
        // it; Resources.Load on the next line gets this object.
        Headless.RegisterResource("Tutorials/Level2", () =>
        {
            var suite = new GameObject("Level2").AddComponent<TutorialSuite>();
            var page = new GameObject("Page").AddComponent<TextTutorialPage>();
            page.OnPageOpened = new UnityEvent();
            page.OnPageClosed = new UnityEvent();
            page.transform.SetParent(suite.transform);
            return suite.gameObject;
        });
        // The handler needs both conditions at once: the FTUE context "2" and a
        // LevelPlayButtonPressedGameEvent. Level 1 with a press fails the first condition, and
        // level 2 with GameStarted fails the second; only level 2 with a press opens the suite.
        new BasicTutorialManager().Register(new TutorialHandler("level2", Resources.Load<GameObject>("Tutorials/Level2").GetComponent<TutorialSuite>(),
            new FtueContextCondition("2"), new BasicGameEventCondition(typeof(LevelPlayButtonPressedGameEvent))));
        var eventManager = ServiceLocator.Find<EventManager>();

        levelManager.SetCurrentLevel(1);
        eventManager.Propagate(new LevelPlayButtonPressedGameEvent(), this);
        Assert.Null(manager.GetPopupInstance<TutorialSuite>());

        levelManager.SetCurrentLevel(2);
        eventManager.Propagate(new GameStarted(), this);
        Assert.Null(manager.GetPopupInstance<TutorialSuite>());

        eventManager.Propagate(new LevelPlayButtonPressedGameEvent(), this);
        var openedSuite = manager.GetPopupInstance<TutorialSuite>();
        Assert.NotNull(openedSuite);

        // Paging past the only page, then stepping a frame, lets the finish take effect; after
        // that, a matching press opens nothing.
        openedSuite.GetComponentInChildren<TextTutorialPage>().GoToNextPage();
        Headless.Step();
        eventManager.Propagate(new LevelPlayButtonPressedGameEvent(), this);
        Assert.Null(manager.GetPopupInstance<TutorialSuite>());
    }

    /// <summary>
    /// Returns whichever element the test assigns, so the highlighter's target is chosen directly.
    /// </summary>
    private class ElementFinderOf : ElementFinder
    {
        public GameObject element;

        public override GameObject Find()
        {
            return element;
        }
    }

    [Fact]
    public void AHighlightedElementGetsItsOwnCanvasOrderBack()
    {
        Headless.Reset();
        var element = new GameObject("Element");
        element.AddComponent<Canvas>().sortingOrder = 3;
        var highlighter = new GameObject("Page").AddComponent<ElementHighlighter>();
        highlighter.elementFinder = highlighter.gameObject.AddComponent<ElementFinderOf>();
        ((ElementFinderOf)highlighter.elementFinder).element = element;
        highlighter.sortingOrder = 10;

        // Highlight raises the element's canvas from 3 to 10; DeHighlight must restore the
        // element's own 3.
        highlighter.Highlight();
        Assert.Equal(10, element.GetComponent<Canvas>().sortingOrder);
        highlighter.DeHighlight();
        Assert.Equal(3, element.GetComponent<Canvas>().sortingOrder);
    }

    [Fact]
    public void AButtonPressedInATutorialRunsEachListenerOnceThenTheStep()
    {
        Headless.Reset();
        var button = new GameObject("Button").AddComponent<Button>();
        var shown = new GameObject("Shown");
        // A persistent listener hides Shown and a runtime listener records the press; after one
        // click both have run, and the step is recorded after the listener, with each entry
        // appearing once.
        button.onClick.AddPersistentListener(shown, "SetActive", false);
        var presses = new List<string>();
        button.onClick.AddListener(() => presses.Add("listener"));
        var interactable = button.gameObject.AddComponent<UiButtonTutorialInteractable>();
        interactable.targetButton = button;
        interactable.OverwriteCallback(() => presses.Add("step"));

        button.OnPointerClick(null);

        Assert.False(shown.activeSelf);
        Assert.Equal(new[] { "listener", "step" }, presses);
    }
}
