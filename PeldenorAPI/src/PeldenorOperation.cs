/*
 * Wraps one blocking API delegate as an awaitable task that can be cancelled and that reports its
 * messages and stage progress. CreateTask posts to a TransformBlock whose function runs execute
 * and then callApi. callApi subscribes to the API's events, marks the start stage, runs the
 * delegate, and marks the end stage unless the API was interrupted. It then always unsubscribes
 * and completes the message and progress blocks. The outcome lands in a TaskCompletionSource that
 * both CreateTask and Cancel read, while event handlers feed messages to an ActionBlock and
 * progress to a shared ProgressReporter, locked together with _currentOperations.
 */
using NLog;
using Telnedex.Jobs;
using Telnedex.Model;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace PeldenorAPI
{   
    /// <summary>
    /// The constructor is internal, so instances are built inside the assembly; the TResult of the
    /// delegate is what CreateTask eventually yields.
    /// </summary>
    public class PeldenorOperation<TResult> : PeldenorJob
    {
        private static readonly Logger  Logger = LogManager.GetLogger("PeldenorOperation");
        /// <summary>
        /// When false, only error messages reach the notify callback; when true, ordinary messages
        /// are forwarded and traced too.
        /// </summary>
        private readonly bool           _debug;

        private readonly Func<TResult>  _apiCall;
        private readonly PeldenorApi       _api;

        /// <summary>
        /// ActionBlock runs one message at a time by default, so notify sees messages in posting
        /// order on the scheduler captured in the constructor.
        /// </summary>
        private readonly ActionBlock<OperationMessage>  _messageBlock;
        
        /// <summary>
        /// One token is shared by the message block, the progress reporter's block and the worker
        /// block, so cancelling it stops all three.
        /// </summary>
        private readonly CancellationTokenSource _source = new CancellationTokenSource();
        private readonly TaskCompletionSource<TResult> _tcs = new TaskCompletionSource<TResult>();

        private readonly ProgressReport.ProgressReporter _progressReporter;
        /// <summary>
        /// Guarded by the lock on _progressReporter; read by UpdateMessage to tag messages with the
        /// active stage.
        /// </summary>
        private JobOperations _currentOperations;

        private readonly TransformBlock<JobOperations, TResult> _startWork;

        internal PeldenorOperation(
            PeldenorApi api,
            Func<TResult> action,
            Action<OperationMessage> notify,
            Action<OperationProgress> progress,
            IEnumerable<JobOperations> operationsCompleted,
            JobOperations finalOperation, bool debugStages,
            uint progressReportInterval)
        {
            _api = api;
            _apiCall = action;
            _debug = debugStages;

            // notify may be null; the null-conditional call makes posting messages harmless in
            // that case.
            Action<OperationMessage> updateConsoleMessage = (message) => notify?.Invoke(message);
            var messageOptions =
                 new ExecutionDataflowBlockOptions
                 {
                     CancellationToken = _source.Token,
                     TaskScheduler = TaskScheduler.Current
                 };

            _messageBlock = new ActionBlock<OperationMessage>(updateConsoleMessage, messageOptions);


            // operationsCompleted decides which stages exist and how they are weighted; progress
            // may be null, which disables progress posts.
            _progressReporter = new ProgressReport.ProgressReporter(progress, progressReportInterval, operationsCompleted, _source.Token, Logger);

            // The posted value only triggers the work; execute always receives the finalOperation
            // given here.
            Func<JobOperations, TResult> startWorkFunc = (op) => execute(finalOperation);
            var startWorkOptions =
                 new ExecutionDataflowBlockOptions
                 {
                     CancellationToken = _source.Token,
                     MaxDegreeOfParallelism = DataflowBlockOptions.Unbounded
                 };
            _startWork = new TransformBlock<JobOperations, TResult>(startWorkFunc, startWorkOptions);
        }

        void SetOperationProgressStart(JobOperations operation)
        {
            lock (_progressReporter)
            {
                _currentOperations = operation;
                _progressReporter.SetOperationProgressStart(operation);
            }
        }

        void SetOperationProgressEnd()
        {
            lock (_progressReporter)
            {
                _progressReporter.SetOperationProgressEnd(_currentOperations);
            }
        }

        /// <summary>
        /// Monitor locks are re-entrant, so the nested calls below may take the same lock again. A
        /// known stage that differs from the current one closes the current stage at 100% and opens
        /// the new one at 0%.
        /// </summary>
        void SetOperationProgressOngoing(JobOperations operation, string message, double pctComplete)
        {
            lock (_progressReporter)
            {
                if (operation != JobOperations.JobOperations_NotSet && _currentOperations != operation)
                {
                    SetOperationProgressEnd();
                    _currentOperations = operation;
                    SetOperationProgressStart(operation);
                }

                _progressReporter.SetOperationProgressOngoing(operation, message, pctComplete);
            }
        }

        void UpdateProgressReporter(string message, double pctComplete)
        {
            // The extension is given the current stage as well as the text; a JobOperations_NotSet
            // result keeps the current stage (see the check above).
            var operation = message.OperationFromProgressString(_currentOperations);

            SetOperationProgressOngoing(operation, message, pctComplete);
        }

        /// <summary>
        /// Awaits _tcs rather than the block output, so the caller sees the result, exception or
        /// cancellation stored by execute or Cancel.
        /// </summary>
        public async Task<TResult> CreateTask(JobOperations operation)
        {
            _startWork.Post(operation);
            return await _tcs.Task;
        }
        

        JobOperations CurrentOperation()
        {
            lock (_progressReporter)
            {
                return _currentOperations;
            }
        }
        void OnMessage(object sender, MessageEventArgs e)
        {
            UpdateMessage(e.Text, false);
        }

        void OnProgress(object sender, ProgressEventArgs e)
        {
            UpdateProgressReporter(e.Text, e.Percent);
        }

        void OnError(object sender, MessageEventArgs e)
        {
            UpdateMessage(e.Text, true);
        }

        /// <summary>
        /// Errors are always forwarded and logged at Error level; other messages go out only in
        /// debug mode and are traced only when trace is enabled.
        /// </summary>
        void UpdateMessage(string message, bool error)
        {
            if (error || _debug)
            {
                _messageBlock.Post(
                    new OperationMessage
                    {
                        operation = CurrentOperation(),
                        message = message,
                        error = error
                    });
                if (error)
                {
                    Logger.Error(message);
                }
                else if (Logger.IsTraceEnabled)
                {
                    Logger.Trace(message);
                }
            }   
        }

        /// <summary>
        /// Interrupt comes first so the blocking delegate can return; the token is then cancelled
        /// and the worker awaited. Returns true when _tcs ends cancelled, false when a result was
        /// already stored or the token cannot be cancelled.
        /// </summary>
        public Task<bool> Cancel()
        {
            _api.Interrupt();

            if (_source.Token.CanBeCanceled)
            {
                _source.Cancel();
                try
                {
                    // Wait throws AggregateException when the block ends cancelled or faulted;
                    // that is swallowed because only _tcs decides the answer.
                    try { _startWork.Completion.Wait(); } catch (AggregateException) { }
                    // TrySetCanceled does nothing if execute already completed _tcs; GetResult
                    // then throws OperationCanceledException only for a cancelled task.
                    _tcs.TrySetCanceled();
                    _tcs.Task.GetAwaiter().GetResult();
                }
                catch (OperationCanceledException)
                {
                    return Task.FromResult(true);
                }
                return Task.FromResult(_tcs.Task.IsCanceled);

            }

            return Task.FromResult(false);
        }

        /// <summary>
        /// Subscribing before the start stage means no API event is missed. Cancellation is checked
        /// between steps, and the finally block unsubscribes and completes both blocks on success,
        /// exception or cancellation alike.
        /// </summary>
        TResult callApi(JobOperations operation)    
        {
            try
            {
                Subscribe();
                _source.Token.ThrowIfCancellationRequested();
                SetOperationProgressStart(operation);

                _source.Token.ThrowIfCancellationRequested();

                var result = _apiCall();

                // An interrupted run never gets its end stage marked 100%; if the token was not
                // cancelled, the result is still returned.
                if (_api.Interrupted())
                {
                    _source.Token.ThrowIfCancellationRequested();
                }
                else
                {
                    SetOperationProgressEnd();
                }

                _source.Token.ThrowIfCancellationRequested();
                return result;
            }
            finally
            {
                Unsubscribe();
                Complete();
            }
        }

        /// <summary>
        /// Turns the callApi outcome into _tcs: cancelled when the token was cancelled, otherwise
        /// the exception itself. Returns default so the TransformBlock does not fault.
        /// </summary>
        TResult execute(JobOperations operation)
        {
            try
            {
                var result = callApi(operation);
                _tcs.SetResult(result);
                return result;
            }
            catch (Exception ex)
            {
                if (_source.Token.IsCancellationRequested)
                {
                    _tcs.SetCanceled();
                }
                else
                {
                    _tcs.SetException(ex);
                }
                return default(TResult);
            }
        }

        /// <summary>
        /// Complete stops new posts; a failure here is logged so it cannot replace the outcome from
        /// callApi's finally block.
        /// </summary>
        void CompleteMessages()
        {
            try
            {
                _messageBlock.Complete();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Message competion");
            }
        }
               
        /// <summary>
        /// RegisterTask is called before the handlers attach; derived classes may override to add
        /// subscriptions.
        /// </summary>
        protected virtual void Subscribe()
        {
            _api.RegisterTask(this);
            _api.ErrorEvent += OnError;
            _api.MessageEvent += OnMessage;
            _api.ProgressEvent += OnProgress;
        }

        /// <summary>
        /// After this, later posts to either block are declined, so events arriving late are
        /// dropped.
        /// </summary>
        protected void Complete()
        {
            _progressReporter.Complete();
            CompleteMessages();
        }

        /// <summary>
        /// Detaches in the reverse order of Subscribe, unregistering the task last.
        /// </summary>
        protected virtual void Unsubscribe()
        {
            _api.ErrorEvent -= OnError;
            _api.MessageEvent -= OnMessage;
            _api.ProgressEvent -= OnProgress;
            _api.UnregisterTask(this);
        }
    }
}
