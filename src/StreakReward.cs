/*
 * Base for rewards tied to an exact streak count, which subclasses apply to or undo on a
 * GameController; equality and hashing use the concrete type alone, ignoring the required amount.
 */
using System;

public abstract class StreakReward : IEquatable<StreakReward>
{
    protected readonly int requiredAmount;

    public StreakReward(int requiredAmount)
    {
        this.requiredAmount = requiredAmount;
    }

    public abstract void Apply(GameController gameController);

    public abstract void UndoApply(GameController gameController);
    
    public bool IsSatisfied(int streakNumber)
    {
        // Exact match only, so a streak past the amount no longer counts.
        return requiredAmount == streakNumber;
    }

    public bool IsHintAvailable(int streakNumber)
    {
        // True one step early: with 5 required, a streak of 4 gives the hint.
        return streakNumber + 1 == requiredAmount;
    }

    public int RequiredAmount()
    {
        return requiredAmount;
    }

    public override bool Equals(object obj) => Equals(obj as StreakReward);

    public bool Equals(StreakReward other)
    {
        return other != null && GetType().Equals(other.GetType());
    }

    public override int GetHashCode() => GetType().GetHashCode();
}
