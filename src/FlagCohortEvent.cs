/*
 * FlagAnalyticEvents subclass with no members; everything it carries comes from that base.
 */
using Norbevex.Foundation.Base;

public class FlagCohortEvent : FlagAnalyticEvents
{
}
