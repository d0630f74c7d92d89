/*
 * Popup that shows a chunk's challenge character head and a message containing the character's
 * name. On OK it closes itself and then runs the callback given to Setup.
 */
using System;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Unity;
using RTLTMPro;
using SeganX;
using Solitaire.Utiltiy.Base;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using MathF = UnityEngine.Mathf;

public class Popup_ChunkFinish : UIState
{
    public Image head;
    public RTLTextMeshPro label;

    public string labelText;

    private Action callback;

    public void Setup(ChunkManager.ChunkData chunkData, Action callback)
    {
        this.callback = callback;
        head.sprite = chunkData.config.characterChallengeHead;
        // labelText is a format string whose {0} placeholder receives the character name.
        label.text = string.Format(labelText, chunkData.config.characterName);
    }

    public void OnClickOkButton()
    {
        // The popup is closed before the callback runs.
        Back();
        callback();
    }
}
