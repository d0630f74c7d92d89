/*
 * Tutorial page that shows its configured message on the label when it starts, if a label is
 * assigned, and offers a public method that advances the suite.
 */
using DG.Tweening;
using RTLTMPro;
using UnityEngine;

public class TextTutorialPage : TutorialPage
{
    public string message;
    public RTLTextMeshPro messageLabel;

    protected override void InternalStartPage()
    {
        // With no label assigned, the page starts without showing any text.
        if (messageLabel != null)
        {
            SetMessageText(message);
        }
    }

    private void SetMessageText(string message)
    {
        messageLabel.text = message;
    }

    public void GoToNextPage()
    {
        suite.GoToNextPage();
    }

    public override void UpdateUI()
    {
    }
}
