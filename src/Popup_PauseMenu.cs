/*
 * A pause menu with two modes, one showing a back-to-map button and one showing an exit button.
 * The Set methods pick the visible button and the page-source tag that the shop button forwards to
 * Popup_Shop: "match" for the back-to-map mode and "surface" for the exit mode.
 */
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.PersistentData;
using SeganX;
using System;
using UnityEngine;

public class Popup_PauseMenu : UIState
{
    public GameObject BackToMap;
    public GameObject ExitGame;
    /// <summary>
    /// Stays null until SetBackToMap or SetExitGame runs.
    /// </summary>
    private string pageSource;
    private Action action;

    public Popup_PauseMenu Setup()
    {
        return this;
    }

    public void SetBackToMap(Action action)
    {
        this.action = action;
        BackToMap.SetActive(true);
        ExitGame.SetActive(false);
        pageSource = "match";
    }

    public void SetExitGame()
    {
        BackToMap.SetActive(false);
        ExitGame.SetActive(true);
        pageSource = "surface";
    }

    public void ShopButton()
    {
        ServiceLocator.Find<UIManager>().OpenPopup<Popup_Shop>().Setup(ServiceLocator.Find<ShopManager>().GetSortedShopItems(), (ShopItemConfig item, string purchaseToken) => item.Apply(1, "general_setting", "button", purchaseToken), (item, message) => item.Failed(1, "general_setting", "button"), pageSource, "pause_menu");
    }

    public void OnClickBackToMapButton()
    {
        ServiceLocator.Find<SoundManager>().PlayGeneralClick();
        ServiceLocator.Find<PersistentDataManager>().Save();
        Close();
        // A callback from SetBackToMap replaces the default scene change from Game to MapSaga.
        if (action != null)
        {
            action();
        }
        else
        {
            ServiceLocator.Find<SceneLoadingManager>().GoToScene(SceneName.Game, SceneName.MapSaga);
        }
    }

    public void OnClickExitButton()
    {
        ServiceLocator.Find<SoundManager>().PlayGeneralClick();
        Close();
        // LastMapOpen is reset and data saved before quitting; in the Unity editor
        // Application.Quit does nothing.
        PlayerPrefs.SetInt("LastMapOpen", 0);
        ServiceLocator.Find<PersistentDataManager>().Save();
        Application.Quit();
    }
    public void SettingButton()
    {
        ServiceLocator.Find<SoundManager>().PlayGeneralClick();
        ServiceLocator.Find<UIManager>().OpenPopup<Popup_Setting>().Setup();
    }
}
