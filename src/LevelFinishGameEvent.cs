/*
 * A game event whose readonly isWon flag holds the result given to the constructor.
 */
using Norbevex.Foundation.Base;

public class LevelFinishGameEvent : GameEvent
{
    public readonly bool isWon;

    public LevelFinishGameEvent(bool isWon)
    {
        this.isWon = isWon;
    }
}
