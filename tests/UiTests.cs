using System.Collections.Generic;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Unity.Configuration;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class UiTests
{
    /// <summary>
    /// The popup manager as Main registers it, with prefabs for a SeganX and a TelreTro popup.
    /// </summary>
    private static TelreTro.UIManager NewUIManager()
    {
        Headless.Reset();
        ServiceLocator.Clear();
        ServiceLocator.Init();
        Headless.RegisterResource("Popups/Popup_Help", () => new GameObject("Popup_Help").AddComponent<Popup_Help>().gameObject);
        Headless.RegisterResource("Popups/Popup_Credits", () => new GameObject("Popup_Credits").AddComponent<Popup_Credits>().gameObject);
        var manager = new GameObject("UIManager").AddComponent<TelreTro.UIManager>();
        ServiceLocator.Register(manager);
        return manager;
    }

    [Fact]
    public void EscapeClosesOnlyThePopupOnTop()
    {
        var manager = NewUIManager();
        var help = ServiceLocator.Find<TelreTro.UIManager>().OpenPopup<Popup_Help>();
        ServiceLocator.Find<SeganX.UIManager>().OpenPopup<Popup_Credits>();

        Headless.PressKey(KeyCode.Escape);
        Headless.Step();

        Assert.Same(help, manager.CurrentPopup);
        Assert.Null(manager.GetPopupInstance<Popup_Credits>());
    }

    [Fact]
    public void AClosedPopupHasNoInstance()
    {
        var manager = NewUIManager();
        var help = manager.OpenPopup<Popup_Help>();
        Assert.Same(help, manager.GetPopupInstance<Popup_Help>());

        help.Close();
        Headless.Step();

        Assert.Null(manager.GetPopupInstance<Popup_Help>());
        Assert.Null(manager.CurrentPopup);
    }

    [Fact]
    public void ATutorialOpensOnItsEventAndLevelUntilCompleted()
    {
        var manager = NewUIManager();
        ServiceLocator.Register(new GameObject("Configuration").AddComponent<UnityConfigurationManager>());
        ServiceLocator.Register(new GameEventManager());
        var levelManager = new LevelManager();
        levelManager.InitConfigs(new List<LevelConfig> { new LevelConfig { id = 1 }, new LevelConfig { id = 2 } });
        levelManager.InitData();
        ServiceLocator.Register(levelManager);
        Headless.RegisterResource("Tutorials/Level2", () =>
        {
            var suite = new GameObject("Level2").AddComponent<TutorialSuite>();
            var page = new GameObject("Page").AddComponent<TextTutorialPage>();
            page.OnPageOpened = new UnityEvent();
            page.OnPageClosed = new UnityEvent();
            page.transform.SetParent(suite.transform);
            return suite.gameObject;
        });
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

        openedSuite.GetComponentInChildren<TextTutorialPage>().GoToNextPage();
        Headless.Step();
        eventManager.Propagate(new LevelPlayButtonPressedGameEvent(), this);
        Assert.Null(manager.GetPopupInstance<TutorialSuite>());
    }
}
