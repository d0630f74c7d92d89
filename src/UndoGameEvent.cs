/*
 * A game event with no data; ShowUndoTutorialPage moves the suite when it receives one.
 */
using Norbevex.Foundation.Base;

public class UndoGameEvent : GameEvent
{
}
