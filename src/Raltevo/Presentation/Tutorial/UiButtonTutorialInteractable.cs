using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Raltevo.Presentation.Tutorial
{
    /// <summary>
    /// Intercepts one press of a UI button during a tutorial step.
    /// </summary>
    public class UiButtonTutorialInteractable : TutorialInteractable
    {
        public Button targetButton;

        private Action callback;

        public override void OverwriteCallback(Action callback)
        {
            this.callback = callback;

            // Persistent inspector listeners are muted so only OnClicked reacts to the press.
            // Listeners added in code still fire.
            for (int i = 0; i < targetButton.onClick.GetPersistentEventCount(); i++)
            {
                targetButton.onClick.SetPersistentListenerState(i, UnityEventCallState.Off);
            }
            targetButton.onClick.AddListener(OnClicked);
        }

        private void OnClicked()
        {
            // The interceptor is removed before the replay Invoke, so the press is not intercepted
            // twice.
            targetButton.onClick.RemoveListener(OnClicked);

            for (int i = 0; i < targetButton.onClick.GetPersistentEventCount(); i++)
            {
                // RuntimeOnly turns the listeners back on for play mode. Invoke then replays the
                // press through them before the tutorial callback runs.
                targetButton.onClick.SetPersistentListenerState(i, UnityEventCallState.RuntimeOnly);
            }
            targetButton.onClick.Invoke();
            callback();
        }
    }
}
