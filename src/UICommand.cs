/*
 * A Command that runs its stored action and passes it the stored completion callback; the action
 * decides when that callback runs.
 */
using System;

public class UICommand : Command
{
     private readonly Action<Action> command;
     private readonly Action onFinished;

     public UICommand(Action<Action> command, Action onFinished)
     {
         this.command = command;
         this.onFinished = onFinished;
     }

     public void Execute()
     {
         command(onFinished);
     }
}
