/*
 * Event with no data; LoadingScene destroys itself when it receives one.
 */
using Norbevex.Foundation.Base;

public class SceneLoadingFinished : Norbevex.Foundation.Base.GameEvent
{
}
