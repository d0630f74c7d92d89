using Norbevex.Foundation.Base;

/// <summary>
/// Empty AnalyticEvents subclass; nothing here adds data or behaviour to the base.
/// </summary>
public class TutorialAnalyticEvents : AnalyticEvents {}
