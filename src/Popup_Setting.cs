/*
 * A settings popup that mirrors SoundManager's music and sound volumes in two sliders, pushes
 * slider changes back to it and saves persistent data when closed. It also opens help and credits
 * popups and hands a prefilled support email or a fixed store link to the operating system.
 */
using SeganX;
using UnityEngine;
using UnityEngine.UI;
using Norbevex.Foundation.Base;
using System;
using Norbevex.Foundation.Base.PersistentData;

public class Popup_Setting : UIState
{
    public Slider musicSlider;
    public Slider soundSlider;
    public GameObject musicOffLine;
    public GameObject soundOffLine;
    /// <summary>
    /// Assigned in Setup; the slider handlers need Setup to have run first.
    /// </summary>
    private SoundManager soundManager;

    public void Setup()
    {
        soundManager = ServiceLocator.Find<SoundManager>();
        musicSlider.value = soundManager.MusicVolume;
        soundSlider.value = soundManager.SoundVolume;
        CheckSliders();
    }

    private void CheckSliders()
    {
        // A volume at or below 0.1 counts as off and shows the strike line, so 0.05 shows it and
        // 0.2 hides it.
        if (soundSlider.value <= .1)
        {
            soundOffLine.SetActive(true);
        }
        else
        {
            soundOffLine.SetActive(false);
        }

        if (musicSlider.value <= .1)
        {
            musicOffLine.SetActive(true);
        }
        else
        {
            musicOffLine.SetActive(false);
        }
    }

    public override void Back()
    {
        ServiceLocator.Find<PersistentDataManager>().Save();
        base.Back();
    }

    public void OnSoundSliderChange()
    {
        CheckSliders();
        soundManager.ChangeSoundSetting(soundSlider.value);
    }

    public void OnMusicSliderChange()
    {
        CheckSliders();
        soundManager.ChangeMusicSetting(musicSlider.value);
    }

    public void HelpButton()
    {
        ServiceLocator.Find<SoundManager>().PlayGeneralClick();
        ServiceLocator.Find<UIManager>().OpenPopup<Popup_Help>();
    }

    public void SupportEmail()
    {

        string email = "support@studio.example";
        string subject = "Raltevo - Customer Support";
        string deviceName = SystemInfo.deviceModel;
        string deviceOs = SystemInfo.operatingSystem;
        string appVersion = Application.version;

        // The body holds three blank lines, then device model, OS and app version, and is
        // URI-escaped; the subject is added unescaped.
        string body = Uri.EscapeUriString("\n\n\n" + deviceName + " + " + deviceOs + " +  + " + appVersion);

        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);

    }

    public void MoreGames()
    {
        Application.OpenURL("https://cafebazaar.ir/developer/000000000000");
    }

    public void Credits()
    {
        ServiceLocator.Find<UIManager>().OpenPopup<Popup_Credits>().Setup();
    }
}
