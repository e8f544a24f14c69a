namespace PrinterService.Cache
{
    /// <summary>
    /// Printer Cache Item.
    /// </summary>
    public interface ICacheItem
    {
        /// <summary>
        /// Method to Clear the cache.
        /// </summary>
        void Cleanup();
    }
}
