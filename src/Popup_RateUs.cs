/*
 * Collects a star rating, passes high scores to the market's rating request and reports the
 * outcome to the caller: callback(true) on submit, callback(false) on cancel or back.
 */
using SeganX;
using System;
using UnityEngine;
using UnityEngine.UI;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.MarketFunctionality;

public class Popup_RateUs : UIState
{
    public Button submitButton;
    public Image submitImage;
    public GameObject[] starsObject;
    private int score;
    private Action<bool> callback;

    public Popup_RateUs Setup(Action<bool> callback)
    {
        this.callback = callback;
        return this;
    }

    public void StarButton(int index)
    {
        // Index is zero-based: tapping index 2 sets score 3 and turns on stars 0 to 2, the rest
        // off.
        score = index + 1;
        for (int i = 0; i < starsObject.Length; i++)
        {
            if (i <= index)
            {
                starsObject[i].SetActive(true);
            }
            else
            {
                starsObject[i].SetActive(false);
            }
        }
        EnableSubmitButton();
    }

    private void EnableSubmitButton()
    {
        submitButton.interactable = true;
        submitImage.color = new Color(1, 1, 1, 1);
    }

    public void OnClickSubmit()
    {
        // Only scores of 4 or more reach the rating request; submitting with no star tapped sends
        // score 0.
        if (score >= 4)
        {
            ServiceLocator.Find<MarketFunctionalityManager>().RequestRatingFor(Application.identifier);
        }
        ServiceLocator.Find<EventManager>().Propagate(new RateUsConfirmEvent(score), this);
        callback(true);
        // base.Back skips this class's override, so submit sends no close event and no
        // callback(false).
        base.Back();
    }

    public void OnClickCancelButton()
    {
        Back();
    }

    public override void Back()
    {
        ServiceLocator.Find<EventManager>().Propagate(new RateUsCloseEvent(), this);
        callback(false);
        base.Back();
    }
}
