/*
 * Tutorial page that turns off the retry button on an active win popup, if there is one, and then
 * moves straight to the next page.
 */
using UnityEngine;

public class DisableRetryButtonInWinPopupTutorialPage : TutorialPage
{
    public override void UpdateUI()
    {
    }

    protected override void InternalStartPage()
    {
        Popup_Win activatedWinPopup = FindObjectOfType<Popup_Win>();
        // If no win popup is active, this check fails and the page still advances.
        if (activatedWinPopup)
        {
            activatedWinPopup.DisableRetryButton();
        }

        suite.GoToNextPage();
    }
}
