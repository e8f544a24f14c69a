using Common.Data.Helpers;
using Common.Data.Helpers.Database.JobMgmt;
using Common.Data.Enums;
using Common.Data.Messages;

namespace JobManager.Logic.Interfaces
{
    /// <summary>
    /// Interface to the job spooler service.
    /// </summary>
    public interface IJobSpooler
    {
       
        #region properties

        /// <summary>
        /// Holder for the idle state of the job queue, either true -> ready and idle or false -> busy.
        /// </summary>
        bool IsQueueReady { get; }

        /// <summary>
        /// Root folder of the spooler.
        /// </summary>
        string BasePath { get; }

        #endregion

        /// <summary>
        /// Updates current printing layer of a job. Called from each printer through a callback interface.
        /// </summary>
        /// <param name="idToken">Jobid idToken.</param>
        /// <param name="currentSliceNo">Current slice No. 0-based.</param>
        /// <param name="newState">Tray state. Use this to detect confirmed start/pause/stop.</param>
        /// <returns>True if operation succeeded, otherwise false.</returns>
        bool UpdatePrintingJobOngoingData(string idToken, int currentSliceNo, eTrayState newState);

        /// <summary>
        /// Sets the slice count of a job, which later slice numbers are measured against.
        /// </summary>
        void UpdateJobTotalSlices(string idToken, int totalSlices);

        /// <summary>
        /// Marks queue busy so we don't process jobs when we are already processing state change for QSU.
        /// </summary>
        void MarkQueueBusy();

        /// <summary>
        /// Records the last slice built for the job.
        /// </summary>
        void UpdateBuildSliceNo(string jobIdToken, int builtSliceNo);

        /// <summary>
        /// The out parameters are meant to be used only when the returned code signals success.
        /// </summary>
        eErrorCode GetJobModelData(string idToken, out string fileToken, out string fileName, out bool canBeAdvancedInQueue, out bool isPff);

        /// <summary>
        /// Date-wise first job is the job that printer should print first, regardless
        /// of its order and scheduled start which are always respected.
        /// </summary>
        IReadOnlyJobDescriptor GetFirstJobInLine();

        /// <summary>
        /// Add a new job to the queue. An Id will automatically be allocated to the job.
        /// </summary>
        /// <param name="id">Job Id</param>
        /// <param name="dirToken">Slices are stored here.</param>
        /// <param name="client">Client version.</param>
        /// <param name="hostName">Client host name.</param>
        /// <param name="trayFlags">Tray job flags.</param>
        /// <param name="trayName">Tray name.</param>
        /// <param name="resinNameToDisplayNameDic">Default empty</param>
        /// <param name="printStartDelaySeconds">Default 0. Holds confirmed PSD for queue item.</param>
        /// <param name="wasteEstimationInGrams">Waste material estimation in grams. Default 0.</param>
        /// <returns>Uniquely allocated Job Idtoken for the newly added job.</returns>
        string AddJob(
            string id,
            string dirToken,
            string client,
            string hostName,
            int trayFlags,
            string trayName,
            System.Collections.Generic.Dictionary<string, string> resinNameToDisplayNameDic = null,
            int printStartDelaySeconds = 0,
            float wasteEstimationInGrams = 0.0f);

        /// <summary>
        /// Result will reflect status depending on what the job is in the queue
        /// </summary>
        /// <param name="cmd">Command to Job.</param>
        /// <param name="jobToken">Job to execute Command on.</param>
        /// <param name="clientId">Identity of the client user.</param>
        /// <param name="arg1">Additional argument for the Job to execute Command on.</param>
        /// <returns></returns>
        eErrorCode Execute(
            JobOpCode cmd, 
            string jobToken,
            string clientId,
            int? arg1 = null);

        /// <summary>
        /// Is Queue or Printed, then OK, else, error.
        /// </summary>
        eErrorCode CanBeRestarted(string idToken);

        /// <summary>
        /// Returns path + filetoken for a particular job Idtoken.
        /// </summary>
        eErrorCode GetFileToken(string idToken, out string filePath, out string trayName, out int trayFlags, out float wasteEstimation);

        /// <summary>
        /// Returns printing mode for a particular job Idtoken.
        /// </summary>
        eErrorCode GetPrintingMode(string idToken, out int printingMode, out int sliceNumber);

        /// <summary>
        /// Creates a snapshot representing the current state of the job referenced by idToken.
        /// </summary>
        /// <param name="idToken">Jobid idToken</param>
        /// <returns>An array of bytes summarising the current state of the job.</returns>
        byte[] GetJobSnapshot(string idToken);

        /// <summary>
        /// Returns a sorted copy, so callers can change the list without touching the queue. A null
        /// count leaves the number of archived jobs unset.
        /// </summary>
        System.Collections.Generic.List<Common.Data.Helpers.Database.JobMgmt.JobDescriptor> GetJobsSortedCopy(int? numberOfArchivedJobs);

        /// <summary>
        /// Refreshes consumed material value in database. Allows concurrency.
        /// </summary>
        bool TryRefreshMaterialConsumption(string idToken);

        /// <summary>
        /// With bypassQueueReadiness set, the current job is returned even while IsQueueReady is
        /// false.
        /// </summary>
        JobDescriptor GetCurrentJob(bool bypassQueueReadiness = false);

        /// <summary>
        /// Returns job descriptor based on a token.
        /// </summary>
        JobDescriptor GetJobState(string idToken);

        /// <summary>
        /// Puts the job referenced by jobToken into an error state.
        /// </summary>
        void SetJobError(string jobToken);
    }
}
