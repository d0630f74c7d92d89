/// <summary>
/// One queued piece of work; UiActionQueueManager runs them in turn.
/// </summary>
public interface Command
{
    void Execute();
}
