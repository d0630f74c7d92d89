/*
 * Empty AnalyticEvents subclass that ResultBackEvent and ResultRetryEvent derive from.
 */
using Norbevex.Foundation.Base;

public class ResultAnalyticEvents : AnalyticEvents { }
