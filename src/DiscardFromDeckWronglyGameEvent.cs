/*
 * A game event with no data; MatchHintTutorialPage advances the suite when it receives one.
 */
using Norbevex.Foundation.Base;

public class DiscardFromDeckWronglyGameEvent : GameEvent
{
}
