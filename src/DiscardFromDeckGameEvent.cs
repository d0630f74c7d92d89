/*
 * A game event with no data; InGameHinter and ShowDeckDiscardTutorialPage react to its type.
 */
using Norbevex.Foundation.Base;

public class DiscardFromDeckGameEvent : GameEvent
{
}
