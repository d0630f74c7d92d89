/*
 * A game event with no data; the level initializer tutorial pages wait for it before advancing.
 */
using Norbevex.Foundation.Base;

public class LevelFinishedLoadingGameEvent : GameEvent
{
}
