/*
 * Shows "ver " followed by Application.version on this object's Text, if it has one.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionIcon : MonoBehaviour
{
    void Start()
    {
        var iconText = GetComponent<Text>();
        if (iconText != null)
        {
            iconText.text = "ver " + Application.version;
        }
    }
}
