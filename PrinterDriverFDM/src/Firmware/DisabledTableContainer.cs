using System.Threading.Tasks;

namespace PrinterDriverFDM.Firmware
{
    /// <summary>
    /// Used for disabling firmware update lookups on demand.
    /// </summary>
    internal sealed class DisabledTableContainer : ITableContainer
    {
        /// <summary>
        /// No initialization needed.
        /// </summary>
        /// <returns>A completed task.</returns>
        public Task Initialize()
        {
            var result = new Task(() => {});
            result.RunSynchronously();
            return result;
        }

        /// <summary>
        /// Always returns a null lookup.
        /// </summary>
        /// <param name="printer">A printer to fetch.</param>
        /// <returns>Always returns no targets.</returns>
        public VersionMaintenanceTargets LookUp(PrinterFDM printer)
        {
            return null;
        }

        /// <summary>
        /// Never needs updates.
        /// </summary>
        /// <returns>Always returns false.</returns>
        public bool NeedsUpdate()
        {
            return false;
        }
    }
}
