/*
 * Empty subclass of ResultAnalyticEvents; it declares no data or behaviour.
 */
using Norbevex.Foundation.Base;

public class ResultRetryEvent : ResultAnalyticEvents
{
}
