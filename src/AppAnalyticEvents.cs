/*
 * Empty subclass of AnalyticEvents that AppCloseEvent, AppLoadEvent and AppOpenEvent derive from.
 */
using Norbevex.Foundation.Base;

public class AppAnalyticEvents : AnalyticEvents { }
