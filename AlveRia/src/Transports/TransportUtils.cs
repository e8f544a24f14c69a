using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AlveRia.Serializers;
using AlveRia.Transports;
using NetMQ;
using NLog;

namespace AlveRia.Transports
{
    /// <summary>
    /// Various NetMQ transport layer utilities
    /// </summary>
    public static class TransportUtils
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Generate Socket receive handler
        /// </summary>
        /// <param name="messageTransform">Function that transforms a NetMQMessage to a TU type</param>
        /// <param name="outputPool">Blocking Collection to hold TU</param>
        /// <param name="timeoutInSec">Size of socket timeout on send/receive</param>
        /// <param name="excErrMsg">Error message attached to exceptions</param>
        /// <typeparam name="TU">Transform Type</typeparam>
        public static EventHandler<NetMQSocketEventArgs>
            GenerateSocketReceiveHandler<TU>(Func<NetMQMessage, TU> messageTransform,
                IBlockingCollection<TU> outputPool, int? timeoutInSec = null, string excErrMsg = "") where TU : class
        {
            // Exceptions from receiving or transforming are logged and swallowed, so a bad message
            // never escapes into the poller thread.
            return (s, e) =>
            {
                try
                {
                    NetMQMessage message = e.Socket.ReceiveMessage(timeoutInSec);
                    // TryAdd drops null results and any add after completion, so the transform can
                    // return null to discard a message.
                    TryAdd(outputPool, messageTransform(message));
                }
                catch (Exception exc)
                {
                    Logger.Error(exc, "NetMQ Socket receive handler: " + excErrMsg);
                }
            };
        }

        /// <summary>
        /// Generate NetMQ timer event to sends messages from BlockingQueue to Socket
        /// </summary>
        /// <param name="socket">NetMQSocket</param>
        /// <param name="messagePool">Source of messages to send from socket</param>
        /// <param name="millisecondPeriod">How often the timer should check messages to send</param>
        /// <param name="timeoutInSec">Size of socket timeout on send</param>
        /// <param name="excErrMsg">Error message attached to exceptions</param>
        public static NetMQTimer GenerateSendTimer(NetMQSocket socket, IBlockingCollection<NetMQMessage> messagePool,
            int millisecondPeriod, int? timeoutInSec = null, string excErrMsg = "")
        {
            // Each queued message is sent with the optional timeout. A failed send is logged by
            // GenerateTimer and the loop moves on to the next message.
            return GenerateTimer(messagePool, millisecondPeriod, message => socket.SendMessage(message, timeoutInSec),
                excErrMsg);
        }

        /// <summary>
        /// Generate NetMQ timer event to dispatch messages from source pool to operation
        /// </summary>
        /// <param name="inputPool">Source of messages to send from socket</param>
        /// <param name="millisecondPeriod">How often the timer should check messages to send</param>
        /// <param name="transform">Transform applied to message taken from source pool</param>
        /// <param name="excErrMsg">Error message attached to exceptions</param>
        /// <typeparam name="T">Pool and transform input type</typeparam>
        public static NetMQTimer GenerateTimer<T>(IBlockingCollection<T> inputPool, int millisecondPeriod,
            Action<T> transform, string excErrMsg = "")
        {
            var timer = new NetMQTimer(millisecondPeriod);
            timer.Elapsed += (s, e) =>
            {
                // Every tick drains the pool until TryTake returns nothing or the pool is
                // completed. A single tick can therefore process many items.
                T item;
                var canTake = true;
                while (!inputPool.IsCompleted && canTake != false)
                {
                    try
                    {
                        canTake = inputPool.TryTake(out item);
                    }
                    catch (Exception)
                    {
                        // A TryTake that throws, for example on a disposed collection, ends only
                        // this tick's drain. The next tick tries again.
                        break;
                    }

                    if (!canTake)
                    {
                        // A false canTake also fails the while condition, so this continue exits
                        // the loop.
                        continue;
                    }

                    try
                    {
                        transform(item);
                    }
                    catch (Exception exc)
                    {
                        Logger.Error(exc, "NetMQ Timer callback: " + excErrMsg);
                    }
                }
            };

            return timer;
        }

        /// <summary>
        /// Launch NetMQ Poller
        /// </summary>
        /// <param name="poller">NetMQPoller to launch</param>
        /// <param name="pollinSockets">NetMQSockets to add to poller</param>
        /// <param name="timedEvents">Timer events to run along with socket polling</param>
        /// <param name="excErrMsg">Error message attached to exceptions</param>
        public static void LaunchSocketPoller(NetMQPoller poller, IEnumerable<NetMQSocket> pollinSockets,
            IEnumerable<NetMQTimer> timedEvents, string excErrMsg = "")
        {
            LaunchSocketPoller(poller, pollinSockets, timedEvents, () => Logger.Info("Poller Stopped: "), excErrMsg);
        }

        /// <summary>
        /// Launch NetMQ Poller running until stopped by callee
        ///
        /// Blocks current thread
        ///
        /// Does not reset sockets upon exit
        /// </summary>
        /// <param name="poller">NetMQPoller to launch</param>
        /// <param name="pollinSockets">NetMQSockets to add to poller</param>
        /// <param name="timedEvents">Timer events to run along with socket polling</param>
        /// <param name="afterPollerStop">Action to execute after poller stop has been signaled</param>
        /// <param name="excErrMsg">Error message attached to exceptions</param>
        /// <param name="afterActionExceptionMessage">Error message attached to exceptions in the afterPollerStop Action</param>
        public static void LaunchSocketPoller(NetMQPoller poller, IEnumerable<NetMQSocket> pollinSockets,
            IEnumerable<NetMQTimer> timedEvents, Action afterPollerStop, string excErrMsg = "",
            string afterActionExceptionMessage = "")
        {
            // Both sequences are materialised once, so the add and remove passes in the finally
            // block walk exactly the same items.
            var timerArray = timedEvents as NetMQTimer[] ?? timedEvents.ToArray();

            var socketArray = pollinSockets as NetMQSocket[] ?? pollinSockets.ToArray();
            try
            {
                foreach (var socket in socketArray)
                {
                    poller.Add(socket);
                }

                foreach (var timer in timerArray)
                {
                    // Timers are enabled just before being added, and the finally block disables
                    // them again, so a timer never fires while detached from the poller.
                    timer.Enable = true;
                    poller.Add(timer);
                }

                // Run blocks the calling thread until the poller is stopped from elsewhere, for
                // example by StopPoller.
                poller.Run();
            }
            catch (Exception exc)
            {
                Logger.Error(exc, "NetMQ Poller launcher: " + excErrMsg);
            }
            finally
            {
                // Cleanup runs even after a failed Run. Each removal is isolated in its own try
                // block, so one failure does not skip the remaining removals or the
                // afterPollerStop callback.
                foreach (var timer in timerArray)
                {
                    try
                    {
                        timer.Enable = false;
                        poller.Remove(timer);
                    }
                    catch (Exception exc)
                    {
                        Logger.Warn(exc, "LaunchSocketPoller remove Timer: " + timer);
                    }
                }

                foreach (var socket in socketArray)
                {
                    try
                    {
                        poller.Remove(socket);
                    }
                    catch (Exception exc)
                    {
                        Logger.Warn(exc, "Remove: " + poller);
                    }
                }

                if (afterPollerStop != null)
                {
                    try
                    {
                        afterPollerStop();
                    }
                    catch (Exception exc)
                    {
                        Logger.Error("NetMQ Poller shutdown: " + afterActionExceptionMessage);
                        Logger.Error(exc);
                    }
                }
            }
        }

        /// <summary>
        /// Terminate net sockets without throwing exceptions
        /// </summary>
        /// <param name="sockets">Sockets to terminate</param>
        public static void TerminateSocketsSafely(params NetMQSocket[] sockets)
        {
            foreach (NetMQSocket socket in sockets)
            {
                try
                {
                    // Close and Dispose are tried separately, so a failing Close still lets
                    // Dispose run. Null entries are skipped.
                    socket?.Close();
                }
                catch (Exception exc)
                {
                    Logger.Warn(exc, "TerminateSocketsSafely: " + socket);
                }

                try
                {
                    socket?.Dispose();
                }
                catch (Exception exc)
                {
                    Logger.Warn(exc, "Dispose: " + socket);
                }
            }
        }

        /// <summary>
        /// Start Thread that consumes messages found in collection with action
        /// </summary>
        /// <param name="inputPool">Source of work items</param>
        /// <param name="consume">Action on input</param>
        /// <param name="excErrMsg">Error message to attach to exceptions</param>
        public static CancellationTokenSource StartSingleThreadDispatcher<T>(IBlockingCollection<T> inputPool,
            Action<T> consume, string excErrMsg = "")
        {
            return StartSingleThreadDispatcher(inputPool, entry => consume(entry.Value), excErrMsg);
        }

        /// <summary>
        /// Start Thread that consumes messages found in collection with action
        /// </summary>
        /// <param name="inputPool">Source of work items</param>
        /// <param name="consume">Action on input</param>
        /// <param name="excErrMsg">Error message to attach to exceptions</param>
        public static CancellationTokenSource StartSingleThreadDispatcher<T>(IBlockingCollection<T> inputPool,
            Action<BlockingEntry<T>> consume, string excErrMsg = "")
        {
            var cancelSource = new CancellationTokenSource();
            var cancelToken = cancelSource.Token;

            // Cancelling completes the pool for adding. This wakes a blocked take, because taking
            // from a completed, empty collection throws.
            cancelToken.Register(inputPool.CompleteAdding);

            Task.Factory.StartNew(() =>
            {
                while (!cancelToken.IsCancellationRequested)
                {
                    BlockingEntry<T> input;
                    try
                    {
                        // Exceptions from taking, including the one after completion, are ignored.
                        // The loop then re-checks cancellation.
                        input = inputPool.TakeWithMetrics();
                    }
                    catch (Exception)
                    {
                        // If the pool is completed but cancellation was never requested, every
                        // take throws at once and this loop spins without blocking.
                        continue;
                    }

                    try
                    {
                        consume(input);
                    }
                    catch (Exception exc)
                    {
                        Logger.Error(exc, "Collection Thread Worker: " + excErrMsg);
                    }
                }
            }, TaskCreationOptions.LongRunning);

            return cancelSource;
        }

        /// <summary>
        /// Start Thread that transforms messages (in collection) with a function and adds its return value to a collection
        /// </summary>
        /// <param name="inputPool">Source of work items</param>
        /// <param name="transform">Function applied to each input value</param>
        /// <param name="outputPool">Collection to store results</param>
        /// <param name="excErrMsg">Error message to attach to exceptions</param>
        public static CancellationTokenSource StartSingleThreadPipe<T, U>(IBlockingCollection<T> inputPool,
            Func<T, U> transform, IBlockingCollection<U> outputPool, string excErrMsg = "") where U : class
        {
            return StartSingleThreadDispatcher(inputPool,
                (T input) => TryAdd(outputPool, transform(input)), excErrMsg);
        }

        /// <summary>
        /// Start Thread that performs work found in collection for each receiver found on outbound sender queues
        /// </summary>
        /// <param name="inputPool">Source of work items</param>
        /// <param name="consume">Action on input</param>
        /// <param name="excErrMsg">Error message to attach to exceptions</param>
        public static CancellationTokenSource StartMultiThreadDispatcher<T>(IBlockingCollection<T> inputPool,
            Action<T> consume, string excErrMsg = "")
        {
            return StartMultiThreadDispatcher(inputPool, entry => consume(entry.Value), excErrMsg);
        }

        /// <summary>
        /// Start Thread that performs work found in collection for each receiver found on outbound sender queues
        /// </summary>
        /// <param name="inputPool">Source of work items</param>
        /// <param name="consume">Action on input</param>
        /// <param name="excErrMsg">Error message to attach to exceptions</param>
        public static CancellationTokenSource StartMultiThreadDispatcher<T>(IBlockingCollection<T> inputPool,
            Action<BlockingEntry<T>> consume, string excErrMsg = "")
        {
            // Each entry is handed to the thread pool without being awaited, so items may run
            // concurrently and finish out of order. Failures inside consume are not logged here.
            return StartSingleThreadDispatcher(inputPool, (BlockingEntry<T> input) => { Task.Run(() => consume(input)); }, excErrMsg);
        }

        /// <summary>
        /// Start Thread that transforms messages (in collection) with a function and adds its return value to a collection
        /// </summary>
        /// <param name="inputPool">Source of work items</param>
        /// <param name="transform">Function applied to each input value</param>
        /// <param name="outputPool">Collection to store results</param>
        /// <param name="excErrMsg">Error message to attach to exceptions</param>
        public static CancellationTokenSource StartMultiThreadPipe<T, U>(IBlockingCollection<T> inputPool,
            Func<T, U> transform, IBlockingCollection<U> outputPool, string excErrMsg = "") where U : class
        {
            return StartMultiThreadPipe(inputPool, (BlockingEntry<T> entry) => transform(entry.Value), outputPool, excErrMsg);
        }

        /// <summary>
        /// Start Thread that transforms messages (in collection) with a function and adds its return value to a collection
        /// </summary>
        /// <param name="inputPool">Source of work items</param>
        /// <param name="transform">Function applied to each input value</param>
        /// <param name="outputPool">Collection to store results</param>
        /// <param name="excErrMsg">Error message to attach to exceptions</param>
        public static CancellationTokenSource StartMultiThreadPipe<T, U>(IBlockingCollection<T> inputPool,
            Func<BlockingEntry<T>, U> transform, IBlockingCollection<U> outputPool, string excErrMsg = "")
            where U : class
        {
            return StartMultiThreadDispatcher(inputPool,
                (BlockingEntry<T> input) => TryAdd(outputPool, transform(input)), excErrMsg);
        }

        /// <summary>
        /// Try add item to blocking collection
        /// </summary>
        public static void TryAdd<U>(IBlockingCollection<U> collection, U item) where U : class
        {
            // Null items and adds after completion are dropped silently. An add that races with
            // completion and throws is also swallowed.
            if (item == null || collection.IsAddingCompleted)
            {
                return;
            }

            try
            {
                collection.Add(item);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stop poller and dispose
        /// </summary>
        public static void StopPoller(NetMQPoller poller)
        {
            // Stop is called only on a running poller. Dispose is always attempted, and any
            // failure is logged.
            if (poller.IsRunning)
            {
                poller.Stop();
            }

            try
            {
                poller.Dispose();
            }
            catch (Exception exc)
            {
                Logger.Error(exc, "Disposing poller error");
            }
        }
    }
}
