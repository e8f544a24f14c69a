using System;
using System.Collections.Generic;
using System.Threading;
using Common.LoggerWrapper;
using NotificationService;

namespace Common.Shared
{
    /// <summary>
    /// Bundles a cancellation source with weighted progress reporting for one operation identified
    /// by OperationId and OperationName.
    /// </summary>
    public class TaskHelper : IDisposable
    {
        /// <summary>
        /// Most of of the algo implemented in Algo_DNN work in a number_of_progress_stages way, and then for each stage, it reports the progress in a full progress way, counting from 0 to 1. </br>
        /// numberOfProgressStages helps mapping that to weighted progress, where every stage weights 1/number_of_progress_stages.
        /// </summary>
        private int numberOfProgressStages;

        private IProgress<ProgressReportNotification> progress;

        private bool isCanceled;

        #region "Constructor"

        /// <summary>
        /// Progress&lt;T&gt; captures the SynchronizationContext current at construction, so the
        /// handler runs on that context, for example the UI thread, not on the reporting thread.
        /// </summary>
        public TaskHelper(string operationId, string operationName, Action<ProgressReportNotification> handler,
            int numberOfProgressStages = 1)
            : this()
        {
            this.numberOfProgressStages = numberOfProgressStages;
            OperationId = operationId;
            OperationName = operationName;
            progress = new Progress<ProgressReportNotification>(handler);
            PartialProgressDictionary = new Dictionary<int, PartialProgress>();
            // Each algoType key keeps its own progress and a weight fixed at its first report. A
            // report of exactly 1.0 sets the progress and any other value is added. With 4 stages,
            // a key that reports 0.5 and then 1.0 contributes 0.25 × 1.0 = 0.25 to the total.
            ReportFloatProgressHandler = (algoType, progress) =>
            {
                PartialProgress partialProgress;
                // for training and testing
                if (PartialProgressDictionary.TryGetValue(algoType, out partialProgress))
                {
                    if (progress == 1.0f)
                    {
                        partialProgress.Progress = progress;
                    }
                    else{
                        partialProgress.Progress = partialProgress.Progress + progress;
                    }
                    PartialProgressDictionary[algoType] = partialProgress;
                }
                // for inference
                else {
                    // The first report for a key is stored as is, not added. Its weight
                    // 1/numberOfProgressStages is taken at this moment, so a later change to
                    // NumProgressSteps only affects keys not yet seen.
                    PartialProgressDictionary[algoType] = new PartialProgress(progress, 1.0f / this.numberOfProgressStages); 
                }
                
                float progressReported = 0f;
                foreach (var part in PartialProgressDictionary)
                {
                    progressReported = progressReported + part.Value.Percentage * part.Value.Progress;
                }
                // More keys than stages, or added increments that overshoot, can push the weighted
                // sum past 1, so the total is capped at 1.
                if (progressReported > 1f)
                {
                    progressReported = 1f;
                }
                var progressReportNotification = new ProgressReportNotification(OperationName, progressReported, OperationId,
                    DateTime.Now.Ticks);
                this.progress.Report(progressReportNotification);
            };
        }

        public TaskHelper()
        {
            IsCanceledHandler = () =>
            {
                return IsCanceled();
            };

            // Default no-op handler, so instances built without a progress handler can still be
            // passed to code that reports progress.
            ReportFloatProgressHandler = (algoType, progressReported) =>
            {
            };

            CancellationTokenSource = new CancellationTokenSource();
            // A callback registered before cancellation runs synchronously inside Cancel, so
            // IsCanceled is already true when Cancel returns and stays true.
            CancellationTokenSource.Token.Register(() =>
            {
                isCanceled = true;
            });

            OperationName = "";
        }

        #endregion

        #region "Properties"

        /// <summary>
        /// Most of of the algo implemented in Algo_DNN work in a number_of_progress_stages way, and then for each stage, it reports the progress in a full progress way, counting from 0 to 1. </br>
        /// But actually in Trainer's case, progress report reports to progress step by step, then it needs that, and the CS_Common process can handle all XML_PROGRESS type to make a step action.</br>
        /// In which case, it should use NumProgressSteps as 1 directly.
        /// </summary>
        public int NumProgressSteps {
            get { return numberOfProgressStages; }
            set { numberOfProgressStages = value; }
        }

        public IsCanceledCallBack IsCanceledHandler { get; private set; }

        public ReportProgressCallBack ReportFloatProgressHandler { get; private set; }

        public string OperationId { get; private set; }

        public string OperationName { get; set; }

        public CancellationTokenSource CancellationTokenSource { get; private set; }

        public Dictionary<int, PartialProgress> PartialProgressDictionary { get; private set; }

        #endregion

        #region "Methods"

        public void Cancel()
        {
            CancellationTokenSource.Cancel();
        }

        public bool IsCanceled()
        {
            return isCanceled;
        }

        #region IDisposable Members

        /// <summary>
        /// Disposing does not cancel; the flag keeps its last value.
        /// </summary>
        public void Dispose()
        {
            if (CancellationTokenSource != null)
            {
                CancellationTokenSource.Dispose();
            }
        }

        #endregion
        #endregion
    }

    public class PartialProgress
    {
        public PartialProgress()
            : this(0,1)
        {
        }
        public PartialProgress(float progress, float percentage)
        {
            Progress = progress;
            Percentage = percentage;
        }

        public float Percentage { get; set; }
        public float Progress { get; set; }
    }
}
