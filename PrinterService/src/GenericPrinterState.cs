/*
 * Lists the states a printer can be reported in, in a form common to all vendors.
 */
namespace PrinterService
{
    public enum GenericPrinterState
    {
        /// <summary>
        /// Unknown is 0, the value an unset field takes. The later members number upward in order,
        /// so inserting a member shifts every value after it.
        /// </summary>
        Unknown = 0,
        Idle,
        Printing,
        Paused,
        Harvesting,
        Error,
        Maintenance,
        Warning,
        PendingStart,
        Offline,
        OutOfMaterial,
        Cancelled,
        Update,
        Scheduled,
        BadStatus,
        Busy,
        Initializing,
        ServiceReady,
        Pausing,
        Resuming,
        Canceling,
        Stopping,
        Cleaning,
        Shutdown,
        Loading,
        Unloading,
        Disconnected,
        Submitting,
        Preparing,
        AwaitingPowder,
        AwaitingSupport,
        AwaitingCanister,
        AwaitingMaterials,
        Building,
        Cooldown,
        Stopped,
        Ready,
        Completed,
        UserActionNeeded,
        NotOperational,
        Waste1,
        ErrorRecovery,
        Removing_Material,
        ConnectionInProgress
    }
}
