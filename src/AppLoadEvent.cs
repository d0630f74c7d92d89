/*
 * App analytic event subtype; it declares nothing, inheriting everything from AppAnalyticEvents.
 */
using Norbevex.Foundation.Base;

public class AppLoadEvent : AppAnalyticEvents
{
}
