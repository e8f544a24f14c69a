using System.ServiceModel;

using Common.Data.Messages;

namespace JobManager.Logic.Interfaces
{
    /// <summary>
    /// Service contract for job control and queue listing. Each job action names its job through
    /// the parameters object.
    /// </summary>
    [ServiceContract]
    public interface IPrinterQueue : IPrinterService
    {
        #region Job Actions

        /// <summary>
        /// Canceled, can be restarted.
        /// </summary>
        [OperationContract]
        JobOperationResult JobStop(JobSpecificBaseParameters parameters);

        /// <summary>
        /// Continued from last confirmed completed layer.
        /// </summary>
        [OperationContract]
        JobOperationResult JobRestart(JobSpecificRestartParameters parameters);
        
        /// <summary>
        /// Continued from last completed layer.
        /// </summary>
        [OperationContract]
        JobOperationResult JobResume(JobSpecificResumeParameters parameters);

        /// <summary>
        /// Change PSD to new value.
        /// </summary>
        [OperationContract]
        JobOperationResult JobSetNewStartDelay(JobSpecificRescheduleParameters parameters);

        /// <summary>
        /// Job deletion. Job is deleted from queue if it has not been printed yet. In other case, it is moved to
        /// archive tables.
        /// </summary>
        [OperationContract]
        JobDeleteResult JobDelete(JobDeleteParameters parameters);

        /// <summary>
        /// Order - 1 (toward first)
        /// </summary>
        [OperationContract]
        JobOperationResult JobMoveUp(JobSpecificBaseParameters parameters);

        /// <summary>
        /// Order + 1 (toward last)
        /// </summary>
        [OperationContract]
        JobOperationResult JobMoveDown(JobSpecificBaseParameters parameters);

        /// <summary>
        /// Order = first
        /// </summary>
        [OperationContract]
        JobOperationResult JobMoveTop(JobSpecificBaseParameters parameters);

        /// <summary>
        /// Order = last
        /// </summary>
        [OperationContract]
        JobOperationResult JobMoveBottom(JobSpecificBaseParameters parameters);

        /// <summary>
        /// Gets a list of all jobs to be printed.
        /// </summary>
        [OperationContract]
        GetJobsListResult GetJobList(GetJobsListParameters parameters);

        /// <summary>
        /// Gets a list of all jobs to be printed, including jobs in status held and stopped.
        /// </summary>
        [OperationContract]
        GetJobsListResult GetJobsWithStatusList(GetJobsListParameters parameters);

        /// <summary>
        /// returns status of print job
        /// Available for all.
        /// </summary>
        [OperationContract]
        JobSpoolerStatusResult GetJobStatus(JobSpecificBaseParameters parameters);

        /// <summary>
        /// Get an array of bytes based on the job ID representing a snapshot of the state of the job.
        /// </summary>
        [OperationContract]
        JobSnapshotResult GetJobSnapshot(JobSpecificBaseParameters parameters);

        /// <summary>
        /// Empties the job queue; the parameters object identifies the calling client.
        /// </summary>
        [OperationContract]
        ClearQueueResult ClearQueue(ClientData parameters);
        #endregion
    }
}
