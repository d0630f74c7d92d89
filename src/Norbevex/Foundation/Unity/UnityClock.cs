using System;
using System.Collections.Generic;
using System.Linq;
using Norbevex.Foundation.Base;
using UnityEngine;

namespace Norbevex.Foundation.Unity
{
    /// <summary>
    /// Runs actions after a delay of game time, and hosts coroutines for classes that are not
    /// MonoBehaviours.
    /// </summary>
    public class UnityClock : MonoBehaviour, Service
    {
        private class ScheduledAction
        {
            public float time;
            public Action action;
            public object owner;
        }

        private readonly List<ScheduledAction> scheduledActions = new List<ScheduledAction>();

        /// <summary>
        /// The action runs in the first frame at least delay seconds from now. An owner lets
        /// UnSchedule cancel it.
        /// </summary>
        public void Schedule(float delay, Action action, object owner = null)
        {
            scheduledActions.Add(new ScheduledAction { time = Time.time + delay, action = action, owner = owner });
        }

        /// <summary>
        /// Cancels every action of the owner that has not run yet.
        /// </summary>
        public void UnSchedule(object owner)
        {
            scheduledActions.RemoveAll(x => x.owner == owner);
        }

        /// <summary>
        /// Due actions run earliest first. One that an earlier action unschedules does not run, and
        /// one scheduled by an action waits for a later frame.
        /// </summary>
        private void Update()
        {
            var dueActions = scheduledActions.Where(x => x.time <= Time.time).OrderBy(x => x.time).ToList();
            foreach (var scheduledAction in dueActions)
            {
                if (scheduledActions.Remove(scheduledAction))
                {
                    scheduledAction.action();
                }
            }
        }
    }
}
