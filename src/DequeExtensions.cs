using Nito.Collections;

/// <summary>
/// Deque has no peek, so the game reads the front card through this.
/// </summary>
public static class DequeExtensions
{
    /// <summary>
    /// Throws on an empty deque, as the indexer does.
    /// </summary>
    public static T PeekFront<T>(this Deque<T> deque)
    {
        return deque[0];
    }
}
