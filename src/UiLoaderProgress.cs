/*
 * Drives a loading indicator. Progress maps straight to the image's fill amount, and DownloadCount
 * shows a bracketed count or clears the label at zero or below. Each frame the circles spin:
 * even-indexed ones at 100 degrees per second one way, odd ones at 150 the other way.
 */
using UnityEngine;
using UnityEngine.UI;
using SeganX;

public class UiLoaderProgress : MonoBehaviour
{

    public RectTransform[] loaderCircles;
    public Image progressImage;
    public LocalText numberLabel;

    public float Progress
    {
        get => progressImage.fillAmount;
        set => progressImage.fillAmount = value;
    }

    public int DownloadCount
    {
        set
        {
            // Without a label, the count is ignored.
            if (numberLabel == null)
                return;

            if (value > 0)
                numberLabel.SetText("[" + value + "]");
            else
                numberLabel.SetText("");
        }
    }

    void Update()
    {
        for (var i = 0; i < loaderCircles.Length; i++)
            loaderCircles[i].Rotate(0, 0, Time.deltaTime * (i % 2 == 0 ? 100 : -150));
    }
}
