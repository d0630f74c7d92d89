using System.Collections.Generic;

/// <summary>
/// Counts consecutive tableau matches. When the count reaches the level's streak reward, the
/// reward is applied and the count starts over; a deck draw breaks the streak. Every match and
/// draw can be undone.
/// </summary>
public class StreakController
{
    public class StreakObject
    {
        public Card card;
    }

    public StreakReward currentStreak;

    private readonly GameController gameController;
    private readonly StreakHudPresenter streakHudPresenter;
    private Stack<StreakObject> streak = new Stack<StreakObject>();
    /// <summary>
    /// One entry per match or draw: the streak that a draw broke or a reward completed, or null
    /// for a match that only added to the streak.
    /// </summary>
    private readonly Stack<Stack<StreakObject>> undoStreaks = new Stack<Stack<StreakObject>>();
    private bool isDisabledExternally;

    public StreakController(GameController gameController, StreakHudPresenter streakHudPresenter)
    {
        this.gameController = gameController;
        this.streakHudPresenter = streakHudPresenter;
    }

    public void Init(StreakReward streakReward)
    {
        currentStreak = streakReward;
        streakHudPresenter.Init(this).Setup();
    }

    public void OnMatch(Card card)
    {
        if (isDisabledExternally) return;

        streak.Push(new StreakObject {card = card});
        streakHudPresenter.IncreaseStreak(card.color);
        if (currentStreak.IsSatisfied(streak.Count))
        {
            currentStreak.Apply(gameController);
            StartOver();
        }
        else
        {
            undoStreaks.Push(null);
        }
    }

    public void ResetStreak()
    {
        if (isDisabledExternally) return;

        StartOver();
    }

    private void StartOver()
    {
        undoStreaks.Push(streak);
        streak = new Stack<StreakObject>();
        streakHudPresenter.ResetStreak();
    }

    /// <summary>
    /// A streak only reaches the reward's length when the reward completed it, so such an entry
    /// also takes the reward back.
    /// </summary>
    public void UndoStreak()
    {
        if (isDisabledExternally || undoStreaks.Count == 0) return;

        var previousStreak = undoStreaks.Pop();
        if (previousStreak == null)
        {
            streak.Pop();
            streakHudPresenter.DecreaseStreak();
            return;
        }

        if (currentStreak.IsSatisfied(previousStreak.Count))
        {
            currentStreak.UndoApply(gameController);
            previousStreak.Pop();
        }

        streak = previousStreak;
        streakHudPresenter.ResetStreak();
        streakHudPresenter.SetStreak(streak);
    }

    public void ResetUndo()
    {
        undoStreaks.Clear();
    }

    public void DisableExternally()
    {
        isDisabledExternally = true;
    }

    public void EnableExternally()
    {
        isDisabledExternally = false;
    }
}
