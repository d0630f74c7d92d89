/// <summary>
/// Blackboard item carrying feature toggles for undo, wild card, streak, deck, end game and HUD
/// star, plus a star count. Equals compares runtime types only, so any two GameSettings are equal
/// whatever their values; the parameterless constructor leaves every flag false and starNumber
/// zero.
/// </summary>
public class GameSettings : BlackboardItem
{
    public bool isUndoAvailable;
    public bool isWildCardAvailable;
    public bool isStreakAvailable;
    public bool isDeckAvailable;
    public bool isEndGameAvailable;
    public bool isHudStarAvailable;

    public int starNumber;

    public GameSettings() { }

    public GameSettings(bool isUndoAvailable, bool isWildCardAvailable, bool isStreakAvailable, bool isDeckAvailable,
        bool isEndGameAvailable, bool isHudStarAvailable, int starNumber)
    {
        this.isUndoAvailable = isUndoAvailable;
        this.isWildCardAvailable = isWildCardAvailable;
        this.isStreakAvailable = isStreakAvailable;
        this.isDeckAvailable = isDeckAvailable;
        this.isEndGameAvailable = isEndGameAvailable;
        this.isHudStarAvailable = isHudStarAvailable;
        this.starNumber = starNumber;
    }

    public override bool Equals(BlackboardItem other)
    {
        return other != null && GetType().Equals(other.GetType());
    }
}
