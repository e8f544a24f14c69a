/*
 * Maps a job or print id to its model thumbnail URL in a concurrent dictionary, filled while
 * queues refresh and read back by id.
 */
using System.Collections.Concurrent;
using PrinterDriverORIGIN.Interfaces;

namespace PrinterDriverORIGIN.Services
{
    public class OriginJobImageCache : IImageCache
    {
        private readonly ConcurrentDictionary<string, string> _mapJobToModelImageUrl = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// The first path stored for an id wins. Later calls for the same id leave it unchanged and
        /// still return true. A null id throws inside the dictionary, which returns false here.
        /// </summary>
        public bool TryAddImagePath(string id, string path)
        {
            try
            {
                if (!_mapJobToModelImageUrl.ContainsKey(id))
                {
                    return _mapJobToModelImageUrl.TryAdd(id, path);
                }
            }
            catch(System.Exception)
            {
                return false;
            }

            return true;
        }

        public bool TryGetJobImage(string id, out string path)
        {
            return _mapJobToModelImageUrl.TryGetValue(id, out path);
        }
    }
}
