/*
 * Empty subtype of FlagAnalyticEvents, adding no fields, constructors or methods of its own.
 */
using Norbevex.Foundation.Base;

public class FlagFirstTaskDone : FlagAnalyticEvents
{
}
