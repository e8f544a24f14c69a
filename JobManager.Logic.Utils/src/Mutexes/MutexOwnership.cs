namespace JobManager.Logic.Utils.Mutexes
{
    /// <summary>
    ///     Defines possible mutex ownerships
    /// </summary>
    public enum MutexOwnership
    {
        /// <summary>
        ///     No owner
        /// </summary>
        None,

        /// <summary>
        ///     Current process owned the mutex
        /// </summary>
        Self,

        /// <summary>
        ///     Another process owned the mutex
        /// </summary>
        OtherProcess
    }
}
