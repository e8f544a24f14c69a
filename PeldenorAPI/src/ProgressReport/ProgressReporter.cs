/*
 * Combines per-stage percentages into one weighted overall percentage and posts OperationProgress
 * records to a callback. Stages and weights come from OperationStages for the given operations
 * plus the JobOperations_NotSet catch-all. The last percentage of each stage is kept, and the
 * overall value is updated incrementally as the sum of percentage times weight over the weight
 * total. Start and end reports always post; ongoing ones post only on every ReportInterval-th
 * call. The class has no locking of its own, and PeldenorOperation locks on the instance.
 */
using NLog;
using Telnedex.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace PeldenorAPI.ProgressReport
{
    internal class ProgressReporter
    {
        private readonly ActionBlock<OperationProgress> _progressBlock;
        private readonly Logger _logger;

        /// <summary>
        /// With no callback, reports are still traced but never posted.
        /// </summary>
        private readonly bool _enable;
        private readonly OperationStages _stages;
        /// <summary>
        /// The last percentage per stage, starting at 0; keys are stage instances, compared by
        /// reference since PeldenorStage keeps default equality.
        /// </summary>
        private readonly Dictionary<PeldenorStage, double> _completePercentages;
        private uint _counter;

        private uint _reportInterval;
        public uint ReportInterval
        {
            get
            {
                return _reportInterval;
            }
            set
            {
                // Zero becomes 1, so the modulo in SetOperationProgressOngoing never divides by
                // zero and 1 reports every call.
                _reportInterval = value == 0 ? 1 : value;
            }
        }

        private double _overallPercentage;
        /// <summary>
        /// For operations convert and track this is 30 + 35 + 0 for the catch-all, giving 65.
        /// </summary>
        private readonly double _weightsSum;

        public ProgressReporter(Action<OperationProgress> progressAction, uint reportInterval, IEnumerable<JobOperations> operations, CancellationToken token,
            Logger logger = null
        )
        {
            if (operations == null)
            {
                throw new ArgumentNullException(nameof(operations));
            }

            _enable = progressAction != null;

            _stages = OperationStages.GetOperationStages(operations);
            _completePercentages = _stages.StageList.ToDictionary(s => s, s => 0.0);
            _counter = 0;
            _overallPercentage = 0.0;

            _weightsSum = _stages.StageList.Sum(s => s.TimeWeight);

            _logger = logger;
            ReportInterval = reportInterval;

            Action<OperationProgress> updateProgress = (message) => progressAction?.Invoke(message);
            var progressOptions =
                 new ExecutionDataflowBlockOptions
                 {
                     CancellationToken = token,
                     TaskScheduler = TaskScheduler.Current
                 };

            _progressBlock = new ActionBlock<OperationProgress>(updateProgress, progressOptions);
        }

        /// <summary>
        /// An unknown operation becomes JobOperations_NotSet; the stage is reset to 0 and reported
        /// whatever the interval.
        /// </summary>
        public void SetOperationProgressStart(JobOperations startOperations)
        {
            FindOperationOrUnknown(ref startOperations);

            UpdateStageProgress(startOperations, 0.0);

            var progress = GenerateOperationProgress(startOperations);
            progress.operationPctCompl = 0.0;
            progress.message = string.Format(CultureInfo.InvariantCulture, "Start {0}.", startOperations.ToString());
            Report(progress);
        }


        /// <summary>
        /// The counter rises on every call: with interval 5, calls 5, 10 and 15 post. The report
        /// keeps the operation as given, even when it is not a tracked stage.
        /// </summary>
        public void SetOperationProgressOngoing(JobOperations operation, string message, double progressPercentage)
        {
            UpdateStageProgress(operation, progressPercentage);

            if (++_counter % ReportInterval == 0)
            {
                var progress = GenerateOperationProgress(operation);
                progress.operationPctCompl = progressPercentage;
                progress.message = message;
                Report(progress);
            }
        }

        public void SetOperationProgressEnd(JobOperations endOperations)
        {
            FindOperationOrUnknown(ref endOperations);

            UpdateStageProgress(endOperations, 100.0);
            var progress = GenerateOperationProgress(endOperations);
            progress.operationPctCompl = 100.0;
            progress.message = string.Format(CultureInfo.InvariantCulture, "Finish {0}.", endOperations.ToString());
            Report(progress);
        }

        /// <summary>
        /// With weights 65 in total, track (35) going from 0 to 50 adds 50*35/65 ≈ 26.92. Going on
        /// to 100 removes 26.92 and adds 53.85, so the overall value is 53.85. The clamp never lets
        /// a negative value through.
        /// </summary>
        private void UpdateStageProgress(JobOperations operation, double progressPercentage)
        {
            FindOperationOrUnknown(ref operation);

            var stage = _stages.GetStage(operation);
            var pctSub = _completePercentages[stage];
            _completePercentages[_stages.GetStage(operation)] = progressPercentage;
            _overallPercentage -= (pctSub * stage.TimeWeight) / _weightsSum;
            _overallPercentage += (progressPercentage * stage.TimeWeight) / _weightsSum;
            _overallPercentage = _overallPercentage < 0.0 ? 0.0 : _overallPercentage;
        }

        private void FindOperationOrUnknown(ref JobOperations operation)
        {
            if (_stages.GetStage(operation) == null)
            {
                operation = JobOperations.JobOperations_NotSet;
            }
        }

        private OperationProgress GenerateOperationProgress(JobOperations operation)
        {
            var progress = new OperationProgress
            {
                operationLabel = Enum.GetName(typeof(JobOperations), operation),
                operation = operation
            };

            // The value is rounded to two decimals and used for both total and job percentages.
            var totalPctCompl = Math.Round(_overallPercentage, 2);
            progress.totalPctCompl = totalPctCompl;
            progress.jobPctCompl = totalPctCompl;

            return progress;
        }

        /// <summary>
        /// Tracing happens even when no callback exists; posting needs _enable.
        /// </summary>
        private void Report(OperationProgress progress)
        {
            if (_logger != null && _logger.IsTraceEnabled)
            {
                _logger.Trace(progress.operation.ToString() + " " + progress.operationLabel + " " + progress.operationPctCompl.ToString() + "% of " + progress.jobPctCompl.ToString() + "% " + progress.message);
            }

            if (_enable)
            {
                _progressBlock.Post(progress);
            }
        }

        /// <summary>
        /// Further progress posts are declined after this; errors are logged when a logger exists
        /// and never rethrown.
        /// </summary>
        internal void Complete()
        {
            try
            {
                _progressBlock.Complete();
            }
            catch (Exception ex)
            {
                _logger?.Error(ex, "Progress completion");
            }
        }
    }


}
