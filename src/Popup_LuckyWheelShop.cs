/*
 * Confirmation popup that formats a coin amount and a price into its labels, and routes the spin
 * button and back navigation to the two supplied callbacks, each after base.Back closes it.
 */
using RTLTMPro;
using SeganX;
using UnityEngine;

public class Popup_LuckyWheelShop : UIState
{
    public RTLTextMeshPro messageLabel;
    public RTLTextMeshPro priceLabel;

    public System.Action spinCallback;
    public System.Action closeCallback;

    public string message;
    public string priceMessage;

    public void Setup(int coinAmount, int price, System.Action spinCallback, System.Action closeCallback)
    {
        this.spinCallback = spinCallback;
        this.closeCallback = closeCallback;
        // message and priceMessage are format strings whose {0} receives the N0-formatted number.
        messageLabel.text = string.Format(message, coinAmount.ToString("N0"));
        priceLabel.text = string.Format(priceMessage, price.ToString("N0"));
    }

    public void OnClickSpinButton()
    {
        base.Back();
        spinCallback.Invoke();
    }

    public override void Back()
    {   
        base.Back();
        closeCallback.Invoke();
    }
}
