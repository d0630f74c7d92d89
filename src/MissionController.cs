using System;
using System.Collections.Generic;

/// <summary>
/// Tracks a challenge mission over the tableau matches: a match that meets the current step passes
/// it, a match that does not starts the mission over from its first step, and deck draws leave it
/// as it is. Once the last step passes, the mission stays passed unless that match is undone.
/// </summary>
public class MissionController
{
    private readonly GameController gameController;
    private Mission mission;
    private int currentStepIndex;
    /// <summary>
    /// The step index before each match or draw since Start, popped by UndoMissionStreak.
    /// </summary>
    private readonly Stack<int> undoStepIndexes = new Stack<int>();

    private Action<int, Step> onStepPassed = (_, _) => { };
    private Action<int, int, Step> onMissionReset = (_, _, _) => { };
    private Action onMissionPassed = () => { };
    private Action<int, Step> onUndoStepPassed = (_, _) => { };
    private Action<int, int, Step> onUndoMissionReset = (_, _, _) => { };
    private Action onUndoMissionPassed = () => { };

    public MissionController(GameController gameController)
    {
        this.gameController = gameController;
    }

    public void Init(Mission mission)
    {
        this.mission = mission;
    }

    /// <summary>
    /// Tracking starts with play, so the deal and the first target are not counted.
    /// </summary>
    public void Start()
    {
        gameController.AddOnDiscardFromTableauListener(OnMatch);
        gameController.AddOnDiscardFromDeckListener((_, _) => undoStepIndexes.Push(currentStepIndex));
    }

    public Mission Mission()
    {
        return mission;
    }

    public bool IsSatisfied()
    {
        return currentStepIndex == mission.Length();
    }

    public bool IsSatisfiedNow()
    {
        return IsSatisfied();
    }

    public bool IsCardSatisfiesCurrentStep(Card card)
    {
        return mission.Step(currentStepIndex).IsSatisfied(card);
    }

    private void OnMatch(Card card, Action onComplete)
    {
        undoStepIndexes.Push(currentStepIndex);
        if (IsSatisfied()) return;

        if (currentStepIndex > 0 && !IsCardSatisfiesCurrentStep(card))
        {
            onMissionReset(currentStepIndex, 0, mission.Step(0));
            currentStepIndex = 0;
        }

        // After a reset the same card may still start the mission again.
        if (IsCardSatisfiesCurrentStep(card))
        {
            onStepPassed(currentStepIndex, mission.Step(currentStepIndex));
            currentStepIndex++;
            if (IsSatisfied())
            {
                onMissionPassed();
            }
        }
    }

    /// <summary>
    /// Undoes the latest match or draw. A reset followed by passing the first step again is undone
    /// as both.
    /// </summary>
    public void UndoMissionStreak()
    {
        if (undoStepIndexes.Count == 0) return;

        var previousStepIndex = undoStepIndexes.Pop();
        if (IsSatisfied() && previousStepIndex < currentStepIndex)
        {
            onUndoMissionPassed();
        }

        if (previousStepIndex < currentStepIndex)
        {
            onUndoStepPassed(previousStepIndex, mission.Step(previousStepIndex));
        }
        else if (currentStepIndex < previousStepIndex)
        {
            if (currentStepIndex == 1)
            {
                onUndoStepPassed(0, mission.Step(0));
            }

            onUndoMissionReset(previousStepIndex, 0, mission.Step(0));
        }

        currentStepIndex = previousStepIndex;
    }

    /// <summary>
    /// After a wild card, moves before it can no longer be undone.
    /// </summary>
    public void ResetUndo()
    {
        undoStepIndexes.Clear();
    }

    public void AddOnStepPassedListener(Action<int, Step> action)
    {
        onStepPassed += action;
    }

    public void AddOnMissionResetListener(Action<int, int, Step> action)
    {
        onMissionReset += action;
    }

    public void AddOnMissionPassedListener(Action action)
    {
        onMissionPassed += action;
    }

    public void AddOnUndoStepPassedListener(Action<int, Step> action)
    {
        onUndoStepPassed += action;
    }

    public void AddOnUndoMissionResetListener(Action<int, int, Step> action)
    {
        onUndoMissionReset += action;
    }

    public void AddOnUndoMissionPassedListener(Action action)
    {
        onUndoMissionPassed += action;
    }
}
