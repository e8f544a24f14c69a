/*
 * Cache item that wraps one printer status object, typed only as object, behind a read-only
 * property; its Cleanup does nothing.
 */
using PrinterService.Cache;

namespace PrinterDriverFDM
{
    internal class StatusCacheItem : ICacheItem
    {
        private readonly object _printerStatus;

        public StatusCacheItem(object printerStatus)
        {
            _printerStatus = printerStatus;
        }

        public object PrinterStatus
        {
            get
            {
                return _printerStatus;
            }
        }

        public void Cleanup()
        {
        // we never need cleanup for this item
        }
    }
}
