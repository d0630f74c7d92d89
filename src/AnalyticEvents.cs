using Norbevex.Foundation.Base;

/// <summary>
/// Base of every event that analytics backends turn into reports; other game events are ignored
/// by them.
/// </summary>
public class AnalyticEvents : GameEvent { }
