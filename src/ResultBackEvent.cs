/*
 * ResultAnalyticEvents subtype with no members, adding nothing to its base.
 */
using Norbevex.Foundation.Base;

public class ResultBackEvent : ResultAnalyticEvents
{
}
