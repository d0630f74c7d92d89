/*
 * Shows an idle-time hint pointer during play. ActivateHinter starts a countdown on UnityClock,
 * with this component as the owner, and subscribes to game events. When the countdown runs out,
 * the pointer moves to the match card if a match is available, or otherwise to the deck; then the
 * countdown starts again, so the hint repeats for as long as the player stays idle. Discards,
 * matches, wild-card targeting and undo hide the pointer and restart the countdown.
 * DeactivateHinter and OnDestroy both unschedule the countdown and unregister the listener.
 */
using Raltevo.Gameplay.Events;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Unity;
using UnityEngine;


public class InGameHinter : MonoBehaviour, EventListener
{
    [SerializeField] public GameObject pointer;

    /// <summary>
    /// Idle time in seconds before a hint appears, 3 by default; a new value only takes effect on
    /// the next schedule, because EnableTimer reads it when it is called.
    /// </summary>
    private float timeToShowHint = 3f;

    public void SetTimeToShowHint(float timeToShowHint)
    {
        this.timeToShowHint = timeToShowHint;
    }

    public void ActivateHinter()
    {
        EnableTimer();
        ServiceLocator.Find<EventManager>().Register(this);
    }

    public void DeactivateHinter()
    {
        DisableTimer();
        HidePointer();
        ServiceLocator.Find<EventManager>().UnRegister(this);
    }

    private void EnableTimer()
    {
        ServiceLocator.Find<UnityClock>().Schedule(timeToShowHint, TryShowHint, this);
    }
    
    private void DisableTimer()
    {
        ServiceLocator.Find<UnityClock>().UnSchedule(this);
    }

    /// <summary>
    /// Unschedules by owner before scheduling again, so the countdown restarts from the full
    /// timeToShowHint instead of keeping the old one.
    /// </summary>
    private void ResetTimer()
    {
        DisableTimer();
        EnableTimer();
    }

    /// <summary>
    /// The two Show methods check IsMatchAvailable in opposite ways, so only one can move the
    /// pointer; if neither condition holds, the pointer stays as it was, and the timer is still
    /// rescheduled.
    /// </summary>
    private void TryShowHint()
    {
        ShowDeckHint();
        ShowMatchCardHint();
        ResetTimer();
    }

    private void ShowDeckHint()
    {
        if (ServiceLocator.Find<GameController>().IsMatchAvailable()) return;
        // No deck hint is shown when the deck or the tableau has no cards.
        if (ServiceLocator.Find<GameController>().DeckCards().Count == 0 || ServiceLocator.Find<GameController>().TableauCards().Count == 0) return;
        ShowPointerInPosition(ServiceLocator.Find<GameController>().GetDeckTransform().position);
    }

    private void ShowMatchCardHint()
    {
        if (ServiceLocator.Find<GameController>().IsMatchAvailable() == false) return;
        ShowPointerInPosition(ServiceLocator.Find<GameController>().GetMatchCardPresenter().transform.position);
    }

    private void ShowPointerInPosition(Vector3 position)
    {
        pointer.transform.position = position;
        ShowPointer();
    }

    private void ShowPointer()
    {
        pointer.SetActive(true);
    }

    private void HidePointer()
    {
        pointer.SetActive(false);
    }

    /// <summary>
    /// These four events count as player moves: the pointer hides and the idle countdown restarts.
    /// Any other event is ignored.
    /// </summary>
    public void OnEvent(GameEvent evt, object sender)
    {
        switch (evt)
        {
            case DiscardFromDeckGameEvent _:
            case MatchCardGameEvent _:
            case TargetCardSetToWildCard _:
            case UndoUsed _:
                HidePointer();
                ResetTimer();
                break;
        }
    }

    /// <summary>
    /// Removes this component from both the event manager and the clock, so neither can call back
    /// into a destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        ServiceLocator.Find<EventManager>().UnRegister(this);
        ServiceLocator.Find<UnityClock>().UnSchedule(this);
    }
}
