/*
 * A game event with no data, told apart from other events only by its type.
 */
using Norbevex.Foundation.Base;

public class HubOpened : GameEvent
{
}
