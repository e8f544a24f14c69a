/*
 * Cache entry keyed by printer UniqueId that holds the pending maintenance query; its result picks
 * the firmware target, and Cleanup does nothing.
 */
using System.Threading.Tasks;
using PrinterService.Cache;

namespace PrinterDriverFDM.Firmware
{
    internal sealed class MaintenanceItem : ICacheItem
    {
        public static string GetKey(PrinterFDM printer)
        {
            return printer.UniqueId;
        }

        /// <summary>
        /// Future for a maintenance query.
        /// </summary>
        public Task<bool> MaintenanceFetch { get; set; }

        public void Cleanup()
        {
            return;
        }
    }
}
