using System;
using System.Collections.Generic;
using System.Threading;

namespace Gatherer.Facade
{
    /// <summary>
    /// Thread scheduler class that manages the timer thread callbacks and cleanup
    /// </summary>
    public class Threading : IThreading
    {
        /// <summary>
        /// Holds a reference to each pending timer so it is not collected before it fires. Access
        /// to the dictionary is locked, since callbacks remove entries from pool threads.
        /// </summary>
        private IDictionary<string, Timer> timers = new Dictionary<string, Timer>();

        public void Schedule(TimerCallback action, long dueTime)
        {
            //We need to maintain a reference to the timer in order to remove it later
            var timerId = Guid.NewGuid().ToString();

            // Fires once, because a period of -1 disables repeats. If the action throws, Cleanup
            // is skipped and the entry stays.
            var timer = new Timer(o =>
            {
                action(o);
                Cleanup(timerId);
            }, null, dueTime, -1);

            lock (timers)
            {
                timers.Add(timerId, timer);
            }
        }

        private void Cleanup(string id)
        {
            lock (timers)
            {
                timers.Remove(id);
            }
        }
    }
}
