/*
 * Helpers for the build service's job handling, plus a thread-stack dump and a file check.
 * Event-driven job outcomes reach callers through the single TaskCompletionSource inside
 * CallbackJob. JobProcessorCallback builds handlers that complete or fault it, and
 * CallbackJob.Start returns a Finally continuation that runs the end action, rethrows any fault
 * and maps the result. InsightTask turns synchronous work into finished tasks and unwraps their
 * AggregateException when blocked on. JobProcessorResults keeps one generated result behind a lock
 * for readers on other threads.
 */
using Microsoft.Diagnostics.Runtime;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using PeldenorBuildService.Exceptions;

namespace PeldenorBuildService.BSUtil
{
    public static class FdmBuildServiceUtil
    {
        /// <summary>
        /// Returns JSON that maps each managed thread id of this process to its frames as
        /// "Type.Method" strings, with null for frames that have no managed method. For example, a
        /// thread with two frames, one without a method, gives {"1":["Program.Main",null]}.
        /// </summary>
        public static string ThreadStackDump()
        {
            Dictionary<int, string[]> dictionary = new Dictionary<int, string[]>();
            // A passive attach reads the process without suspending it, and 5000 is the attach
            // timeout in milliseconds. Disposing the target detaches before the result is
            // serialized.
            using (DataTarget dataTarget = DataTarget.AttachToProcess(Process.GetCurrentProcess().Id, 5000U, AttachFlag.Passive))
            {
                foreach (ClrThread thread in dataTarget.ClrVersions[0].CreateRuntime().Threads)
                    dictionary.Add(thread.ManagedThreadId, thread.StackTrace.Select(f => f.Method != null ? f.Method.Type.Name + "." + f.Method.Name : null).ToArray());
            }
            return JsonConvert.SerializeObject(dictionary);
        }
    }

    public static class InsightTask
    {
        /// <summary>
        /// Runs the function at once on the calling thread and returns a task that has already
        /// finished. A thrown exception is logged and stored as the task's fault instead of
        /// escaping, so the caller sees it only when reading the task, for example through Await.
        /// </summary>
        public static Task<TResult> RunSafe<TResult>(Func<TResult> function)
        {
            var tcs = new TaskCompletionSource<TResult>();
            try
            {
                tcs.SetResult(function.Invoke());
            }
            catch (Exception e)
            {
                Logger.Error(e, "Error processing task:" + function.GetMethodInfo());
                tcs.SetException(e);
            }
            return tcs.Task;
        }

        public static Task<TResult> FromResult<TResult>(TResult result)
        {
            return Task.FromResult(result);
        }

        /// <summary>
        /// Blocks until the task finishes and returns its result. A faulted or canceled task makes
        /// Result throw AggregateException, which is logged with the task id and replaced by its
        /// first inner exception via Flatten.
        /// </summary>
        public static TResult Await<TResult>(this Task<TResult> insightTask)
        {
            try
            {
                return insightTask.Result;
            }
            catch (AggregateException e)
            {
                Logger.Error(e,
                    "Error processing insight task:" + insightTask.Id + " \n Details:" + e.Message);
                throw Flatten(e);
            }
        }

        /// <summary>
        /// Returns the first real cause from nested aggregates. For example, an AggregateException
        /// wrapping another that wraps an IOException yields the IOException, and an aggregate with
        /// no inner exceptions is returned flattened.
        /// </summary>
        public static Exception Flatten(AggregateException ae)
        {
            var flat = ae.Flatten();
            if (flat.InnerExceptions == null) return flat;
            return flat.InnerExceptions.FirstOrDefault() ?? flat;
        }
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    }

    /// <summary>
    /// This class is will obtain a continuation action on the callback job.
    /// for the callback
    /// </summary>
    public class CallbackJob<TResult, TResult2>
    {
        /// <summary>
        /// Error, Complete and Cancel all settle the same TaskCompletionSource, which accepts
        /// exactly one outcome. Whichever is called first decides the job, and a later call throws
        /// InvalidOperationException.
        /// </summary>
        public void Error(Exception exception)
        {
            _tcs.SetException(exception);
        }

        public void Complete(TResult result)
        {
            _tcs.SetResult(result);
        }

        public void Cancel()
        {
            _tcs.SetCanceled();
        }

        /// <summary>
        /// Checks all three delegates before anything runs, then runs start synchronously. It
        /// returns a task that, once the job is settled, runs end, rethrows a fault or
        /// cancellation, and otherwise converts the TResult to TResult2 through result.
        /// </summary>
        public Task<TResult2> Start(Action start, Action end, Func<TResult, TResult2> result)
        {
            if (start == null)
                throw new ArgumentNullException("start");
            if (end == null)
                throw new ArgumentNullException("end");
            if (result == null)
                throw new ArgumentNullException("result");
            start();
            // End runs even when the job failed, because Finally calls it before rethrowing. The
            // continuation uses TaskScheduler.Current as seen at this call.
            return _tcs.Task.Finally(result, end);
        }

        private readonly TaskCompletionSource<TResult> _tcs = new TaskCompletionSource<TResult>();
    }

    public static class TaskExtensions
    {
        /// <summary>
        /// Returns a continuation that runs whatever state task ends in. It calls finalAction
        /// first, then rethrows the original fault or cancellation unwrapped; otherwise resultFunc
        /// supplies the value. If finalAction itself throws, the continuation faults with that
        /// exception and task's own error is never observed.
        /// </summary>
        public static Task<T> Finally<T>(this Task task,
            Action finalAction, Func<T> resultFunc,TaskScheduler scheduler = null)
        {
            if (task == null) throw new ArgumentNullException("task");
            //Use the current task scheduler if none exist.
            if (scheduler == null) scheduler = TaskScheduler.Current;
            return task.ContinueWith(t =>
            {
                //On completion of the task invoke the final
                //action.
                if (finalAction != null) finalAction();
                //Rethrow any exception that has occurred during
                //execution of the task.
                task.GetAwaiter().GetResult();
                return resultFunc();
            }, scheduler);
        }
        /// <summary>
        /// Follows the same sequence as the overload above, but passes the finished task's result
        /// into resultFunc, and finalAction may be omitted.
        /// </summary>
        public static Task<T> Finally<T, TResult>(this Task<TResult> task, Func<TResult, T> resultFunc,
            Action finalAction = null, TaskScheduler scheduler = null)
        {
            if (task == null) throw new ArgumentNullException("task");
            //Use the current task scheduler if none exist.
            if (scheduler == null) scheduler = TaskScheduler.Current;
            return task.ContinueWith(t =>
            {
                //On completion of the task invoke the final
                //action.
                if(finalAction != null) finalAction();
                //Rethrow any exception that has occurred during
                //execution of the task.
                task.GetAwaiter().GetResult();
                return resultFunc(task.Result);
            }, scheduler);
        }
    }


    /// <summary>
    /// This class will allow a result to be piped into the calling thread 
    /// safely.
    /// </summary>
    public class JobProcessorResults<T> where T : class
    {
        private T _results;
        private readonly Func<T> _resultsGeneratorFunction;
        private readonly object _resultsLock = new object();
        public JobProcessorResults(Func<T> resultsGeneratorFunction)
        {
            _resultsGeneratorFunction = resultsGeneratorFunction;
        }

        /// <summary>
        /// The generator runs inside the lock, so a Results read that arrives during generation
        /// waits and then returns the new value. A slow generator therefore delays readers, and
        /// each call replaces the previous value. Until the first call, Results returns null.
        /// </summary>
        public void GenerateResults()
        {
            lock (_resultsLock)
            {
                _results = _resultsGeneratorFunction();
            }
        }

        public T Results
        {
            get
            {
                lock (_resultsLock)
                {
                    return _results;
                }
            }
        }
    }


    /// <summary>
    /// Builds handlers for the events of one named job. Abort, error and completion settle the
    /// shared CallbackJob; errors and warnings are logged and passed to notify, and progress is
    /// logged and passed to progress.
    /// </summary>
    public class JobProcessorCallback<T1, T2> where T1 : class where T2 : class
    {
        private readonly Telnedex.ProcessingAbortedEventHandler _abortHandler;
        private readonly Telnedex.JobProcessingEventHandler _jobCompletedHandler;
        private readonly Telnedex.ProcessingErrorEventHandler _errorHandler;
        private readonly Telnedex.ProcessingWarningEventHandler _warningHandler;
        private readonly Telnedex.OperationProgressEventHandler _progressHandler;
        private readonly PeldenorAPI.PeldenorApi _peldenorApi;

        private readonly CallbackJob<T1,T2> stateLock = new CallbackJob<T1, T2>();



        public JobProcessorCallback(PeldenorAPI.PeldenorApi peldenorApi, string name, Func<T1> results, Action<Telnedex.Model.OperationMessage> notify, Action<Telnedex.Model.OperationProgress> progress)
        {
            _peldenorApi = peldenorApi;
            var logger = PeldenorAPI.PeldenorApi.Logger;

            // Abort faults the task with an OperationCanceledException rather than marking it
            // canceled, so awaiting code receives that exception with the job name.
            _abortHandler = (s, e) =>
            {
                stateLock.Error(new OperationCanceledException("Processing aborted for:"+ name));
                logger.Info(System.Globalization.CultureInfo.InvariantCulture, "Processing aborted for {0}", name);

            };
            _jobCompletedHandler = (s, e) =>
            {

                // The job's output is fetched only on completion, and a null result turns the job
                // into a RecoverableException that names it.
                var result = results();
                if (result != null)
                    stateLock.Complete(result);
                else
                    stateLock.Error(new RecoverableException("Failed to complete:" + name));
            };
            _errorHandler = (s, e) =>
            {
                // The operation is added only when one is set. With name part1, operation None and
                // error text Disk full, the message is: Error during processing of [part1]. Disk
                // full.
                var op = e.Operation != Telnedex.Model.JobOperations.None
                    ? string.Format(System.Globalization.CultureInfo.InvariantCulture, ", operation {0}",
                        e.Operation)
                    : "";
                var msg =
                    string.Format(System.Globalization.CultureInfo.InvariantCulture, "Error during processing of [{0}]{1}. {2}.",
                        name, op, e.Error.Message);

                // Recoverable errors are wrapped with the original as the inner exception, so
                // callers can tell them apart by type; other errors pass through unchanged.
                Exception error = e.Recoverable
                    ? new RecoverableException(msg, e.Error)
                    : e.Error;

                // The task is faulted before logging and notify, and notify gets the raw error
                // text rather than the formatted message.
                stateLock.Error(error);
                logger.Info(System.Globalization.CultureInfo.InvariantCulture, "({0}) *** {1}", name, msg);
                Telnedex.Model.OperationMessage operationMessage = new Telnedex.Model.OperationMessage
                {
                    operation = e.Operation,
                    message = e.Error.Message,
                    error = true,
                };
                notify(operationMessage);
            };
            _warningHandler = (s, e) =>
            {
                var op = e.Operation != Telnedex.Model.JobOperations.None
                    ? string.Format(System.Globalization.CultureInfo.InvariantCulture, ", operation {0}",
                        e.Operation)
                    : "";
                var msg =
                    string.Format(System.Globalization.CultureInfo.InvariantCulture, "Error during processing of [{0}]{1}. {2}.",
                        name, op, e.Message);

                logger.Info(System.Globalization.CultureInfo.InvariantCulture, "({0}) *** {1}", name, msg);
                
                
                Telnedex.Model.OperationMessage operationMessage = new Telnedex.Model.OperationMessage
                {
                    operation = e.Operation,
                    message = e.Message,
                    error = false,
                };
                notify(operationMessage);
            };
            _progressHandler = (s, e) =>
            {


                logger.Info(System.Globalization.CultureInfo.InvariantCulture, "({0}) {1}. {2}% oper - {3}% total",
                    name, e.OperationProgress.Message,
                    e.OperationProgress.OperationPctCompl, e.OperationProgress.JobPctCompl);

                Telnedex.Model.OperationProgress progressEvent = new Telnedex.Model.OperationProgress
                {
                    operation = e.OperationProgress.Operation,
                    operationLabel = e.OperationProgress.OperationLabel,
                    operationPctCompl = e.OperationProgress.OperationPctCompl,
                    jobPctCompl = e.OperationProgress.JobPctCompl,
                    totalPctCompl = e.OperationProgress.JobPctCompl,
                    message = e.OperationProgress.Message,
                };
                progress(progressEvent);
            };
        }
    }
}

namespace PeldenorBuildService.BSUtil
{
    public static class FileCheckExtensions
    {
        /// <summary>
        /// Throws unless the file exists and holds data; description names the file in the
        /// message.
        /// </summary>
        public static void TestFileExistenceAndSize(this string filePath, string description)
        {
            var file = new System.IO.FileInfo(filePath);
            // A missing path raises FileNotFoundException carrying the path, and an existing
            // zero-length file raises IOException, so callers can tell the two cases apart by
            // type.
            if (!file.Exists)
            {
                throw new System.IO.FileNotFoundException(description + " not found", filePath);
            }
            if (file.Length <= 0)
            {
                throw new System.IO.IOException(description + " is empty: " + filePath);
            }
        }
    }
}
