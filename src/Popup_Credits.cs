/*
 * A popup with no behaviour of its own; Setup only returns it for chaining.
 */
using DG.Tweening;
using RTLTMPro;
using SeganX;
using Solitaire.Core;
using Solitaire.Utiltiy.Base;

using UnityEngine;
using UnityEngine.UI;


public class Popup_Credits : UIState
{
    public Popup_Credits Setup()
    {
        return this;
    }
}
