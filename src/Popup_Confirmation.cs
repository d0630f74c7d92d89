/*
 * A yes/no dialog that stores two callbacks, shows an optional message and closes after running
 * whichever callback the player chose.
 */
using RTLTMPro;
using SeganX;
using System;
using UnityEngine;

public class Popup_Confirmation : UIState
{
    public RTLTextMeshPro messageLabel;
    private Action yesCallback;
    private Action noCallback;

    public Popup_Confirmation Setup(string message, Action yesCallback, Action noCallback)
    {
        this.yesCallback = yesCallback;
        this.noCallback = noCallback;

        // Without content the label keeps its existing text.
        if (message.HasContent())
        {
            messageLabel.text = message;
        }

        return this;
    }

    public void OnClickYesButton()
    {
        yesCallback();
        base.Back();
    }

    public void OnClickNoButton()
    {
        noCallback();
        base.Back();
    }

    public override void Back()
    {
        // The back action counts as a no, so noCallback runs before the popup closes.
        OnClickNoButton();
    }
}
