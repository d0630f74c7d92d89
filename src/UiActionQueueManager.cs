/*
 * Runs queued UI actions one at a time. Each action receives a callback that dequeues and runs the
 * next, so an action that never calls it halts the queue. ExecuteQueue can first append a final
 * command that calls a completion callback, then starts the first command.
 */
using System;
using System.Collections.Generic;


public class UiActionQueueManager
{
	private Queue<Command> actions;

    public UiActionQueueManager()
    {
        actions = new Queue<Command>();
    }

	public void AddUiCommand(Action<Action> action)
    {
        AddUiCommand(action, ExecuteNextCommand);
    }

    private void AddUiCommand(Action<Action> action, Action onFinished)
    {
        actions.Enqueue(new UICommand(action, onFinished));
    }

    public void ExecuteQueue(Action onFinishedQueue = null)
    {
        if (onFinishedQueue != null)
        {
            // The final command only calls onFinishedQueue, which does not advance the queue.
            // Commands added after it wait for the next ExecuteQueue.
            AddUiCommand(onFinished => { onFinished(); }, onFinishedQueue);
        }

        ExecuteNextCommand();
    }

    private void ExecuteNextCommand()
    {
        // On an empty queue nothing happens.
        if (actions.Count > 0)
        {
            Command nextCommand = actions.Dequeue();
            nextCommand.Execute();
        }
    }
}
