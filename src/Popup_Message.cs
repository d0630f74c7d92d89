/*
 * Popup that shows a message and runs an optional action when closed by the OK button or by back.
 */
using System;
using RTLTMPro;
using SeganX;

public class Popup_Message : UIState
{
    public RTLTextMeshPro messageText;

    private Action onClickOk;

    public Popup_Message Setup(string message, Action onClickOk = null)
    {
        // A null action leaves any previously stored action in place.
        if (onClickOk != null)
            this.onClickOk = onClickOk;
        messageText.text = message;
        return this;
    }

    public override void Back()
    {
        if (onClickOk != null)
            onClickOk.Invoke();
        base.Back();
    }

    public void ClickOk()
    {
        Back();
    }
}
