/*
 * Direct AnalyticEvents subclass with no fields, constructors or methods of its own.
 */
using Norbevex.Foundation.Base;

public class StorySkipEvent : AnalyticEvents
{
}
