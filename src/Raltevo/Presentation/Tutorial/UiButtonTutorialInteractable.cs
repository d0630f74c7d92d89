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
        private Button.ButtonClickedEvent originalOnClick;

        public override void OverwriteCallback(Action callback)
        {
            this.callback = callback;

            // Persistent inspector listeners are muted, and the button's event with the listeners
            // added in code is set aside for one holding OnClicked, so only OnClicked reacts to the
            // press.
            for (int i = 0; i < targetButton.onClick.GetPersistentEventCount(); i++)
            {
                targetButton.onClick.SetPersistentListenerState(i, UnityEventCallState.Off);
            }
            originalOnClick = targetButton.onClick;
            targetButton.onClick = new Button.ButtonClickedEvent();
            targetButton.onClick.AddListener(OnClicked);
        }

        private void OnClicked()
        {
            // The interceptor is removed and the button's own event put back before the replay
            // Invoke, so the press is not intercepted twice and each listener runs once.
            targetButton.onClick.RemoveListener(OnClicked);
            targetButton.onClick = originalOnClick;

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
