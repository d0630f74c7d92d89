/*
 * Holds one public string field, saveButton, and has no behaviour.
 */
using DG.Tweening;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Extensions;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

public class MapMaker : MonoBehaviour
{
    public string saveButton;
}
