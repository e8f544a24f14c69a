/*
 * Cache entry keyed by printer serial number that holds the pending serial-number check; a false
 * result stops firmware updates, and Cleanup does nothing.
 */
using System.Threading.Tasks;
using PrinterService.Cache;

namespace PrinterDriverFDM.Firmware
{
    internal sealed class BlockUpdateItem : ICacheItem
    {
        public static string GetKey(PrinterFDM printer)
        {
            return printer.SerialNumber;
        }

        /// <summary>
        /// Future for a blocked status query.
        /// </summary>
        public Task<bool> BlockFetch { get; set; }

        public void Cleanup()
        {
            return;
        }
    }
}
