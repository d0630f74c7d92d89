/*
 * Empty AppAnalyticEvents subclass; instances carry no data beyond what the base defines.
 */
using Norbevex.Foundation.Base;

public class AppOpenEvent : AppAnalyticEvents
{
}
