using Norbevex.Foundation.Base;
using UnityEngine;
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
}
