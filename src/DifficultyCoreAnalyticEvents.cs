/// <summary>
/// Category base for match results, match loads and in-match events of the core game.
/// </summary>
public class DifficultyCoreAnalyticEvents : AnalyticEvents { }
