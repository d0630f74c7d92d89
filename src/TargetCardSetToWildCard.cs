/*
 * A game event with no data; InGameHinter treats it as a player move.
 */
using Norbevex.Foundation.Base;

public class TargetCardSetToWildCard : GameEvent
{
}
