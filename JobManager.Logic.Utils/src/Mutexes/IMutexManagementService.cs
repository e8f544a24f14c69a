namespace JobManager.Logic.Utils.Mutexes
{
    /// <summary>
    ///     Provides methods to manage named mutexes.
    /// </summary>
    public interface IMutexManagementService
    {
        #region Methods

        /// <summary>
        ///     Gets the owner of given mutex.
        /// </summary>
        /// <param name="mutexName">
        ///     Name of mutex which ownership will be checked.
        /// </param>
        /// <returns>
        ///     Owner of specified mutex.
        /// </returns>
        MutexOwnership GetMutexOwner(string mutexName);

        /// <summary>
        ///     Acquires ownership of a specified mutex. If this method returns sucessfully, specified mutex should be released
        ///     when it is no longer needed.
        /// </summary>
        /// <param name="mutexName">
        ///     Name of mutex which ownership will be acquired.
        /// </param>
        void AcquireMutexOwnership(string mutexName);

        #endregion
    }
}
