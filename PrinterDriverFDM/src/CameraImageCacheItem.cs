/*
 * Cache item that holds one file name and, when the cache calls Cleanup, hands that name to
 * PrinterDriverFDM.Cleanup.
 */
using PrinterService.Cache;

namespace PrinterDriverFDM
{
    internal class CameraImageCacheItem : ICacheItem
    {
        private readonly string _fileName;

        public CameraImageCacheItem(string fileName)
        {
            _fileName = fileName;
        }

        public string FileName
        {
            get
            {
                return _fileName;
            }
        }

        public void Cleanup()
        {
            PrinterDriverFDM.Cleanup(_fileName);
        }
    }
}
