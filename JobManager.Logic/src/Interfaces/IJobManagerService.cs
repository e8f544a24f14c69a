namespace JobManager.Logic.Interfaces
{
    /// <summary>
    /// For both development WCF service and Windows service.
    /// </summary>
    public interface IJobManagerService
    {
        /// <summary>
        /// Starts the job manager in either hosting mode.
        /// </summary>
        void StartJobManager();

        /// <summary>
        /// Stops the job manager and reports whether the stop succeeded.
        /// </summary>
        bool StopJobManager();
    }
}
