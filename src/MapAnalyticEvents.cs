/*
 * Empty AnalyticEvents subclass that the MapHouse event types derive from.
 */
using Norbevex.Foundation.Base;

public class MapAnalyticEvents : AnalyticEvents { }
