/*
 * Parameterless app analytic event type with no fields or members of its own.
 */
using Norbevex.Foundation.Base;

public class AppCloseEvent : AppAnalyticEvents
{
}
