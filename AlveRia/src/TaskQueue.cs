using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlveRia
{
    /// <summary>
    /// Chain tasks onto single functions
    /// 
    /// This task queue allows us to push messages to worker
    /// without locking strictly or using concurrent collections
    /// that rely on slower blocking polling or .NET2 async + System.Thread
    /// </summary>
    public class TaskQueue
    {
        // Pending turns; the head belongs to the task currently running.
        readonly Queue<TaskCompletionSource<bool>> _queue = new Queue<TaskCompletionSource<bool>>();

        // python await queue (returns awaitable)
        Task WaitForTurnAsync()
        {
            TaskCompletionSource<bool> source;
            lock (_queue)
            {
                // The first arrival on an empty queue is released immediately. Later arrivals wait
                // until the entry ahead of them is dequeued and the next one is signalled.
                source = new TaskCompletionSource<bool>();
                if (_queue.Count == 0) source.SetResult(true);
                _queue.Enqueue(source);
            }

            return source.Task;
        }

        /// <summary>
        /// Submit another task to the task queue
        /// </summary>
        /// <param name="task">Task to queue</param>
        public Task<T> Submit<T>(Func<Task, Task<T>> task)
        {
            // The turn task is always completed successfully, so the delegate receives an
            // already-finished task. Unwrap makes ret finish only when the inner task does.
            Task<T> ret = WaitForTurnAsync().ContinueWith(task).Unwrap();

            // The turn is released however ret ends, whether by success, fault or cancellation, so
            // a failing task never stalls the queue.
            ret.ContinueWith(antecedant =>
            {
                lock (_queue)
                {
                    _queue.Dequeue();

                    if (_queue.Count > 0)
                        _queue.Peek().SetResult(true);
                }
            });

            return ret;
        }
    }
}
