using GathererRefactor.Configuration;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;

namespace Gatherer
{
    /// <summary>
    /// Creates/Gets pending metric files for specific printer types.
    /// </summary>
    public class MetricsQueue : IMetricsQueue
    {
        /// <summary>
        /// Synchronize creation of queue files to avoid timestamp issues that could cause a file getting overwritten.
        /// </summary>

        private long LastEnqueuedTimestamp = 0;
        private readonly IConfig config;
        private readonly Object Lock = new object();

        public MetricsQueue(IConfig config)
        {
            this.config = config;
        }

        /// <summary>
        /// Gets a new unique metric file path for the requested printer type.
        /// </summary>
        /// <param name="printerType">otlog printer type</param>
        /// <returns>eg. data/fdm</returns>
        public virtual String GenerateQueueFilename(String printerType)
        {
            lock (Lock)
            {
                EnsureQueueDirectoryExists(printerType);
                var timestamp = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;

                if (timestamp <= LastEnqueuedTimestamp)
                {
                    // in the off chance the timestamp is the same from last iteration, we add one to avoid overwriting by accident
                    timestamp = LastEnqueuedTimestamp + 1;
                }

                LastEnqueuedTimestamp = timestamp;
                return Path.Combine(config.DataDir, printerType, timestamp.ToString());
            }
        }

        /// <summary>
        /// Gets the path of all non empty files from the given printer type.
        /// </summary>
        /// <param name="printerType">otlog printer type</param>
        /// <returns>all non-empty file paths</returns>
        public virtual String[] GetEnqueuedFiles(String printerType)
        {
            EnsureQueueDirectoryExists(printerType);
            return Directory.GetFiles(Path.Combine(config.DataDir, printerType)).Where(path => File.Exists(path) && new FileInfo(path).Length > 0).ToArray();
        }

        /// <summary>
        /// Deletes all metric files for the given printer type.
        /// </summary>
        /// <param name="printerType">otlog printer type.</param>
        public void ClearQueue(String printerType)
        {
            Directory.Delete(Path.Combine(config.DataDir, printerType), true);
        }

        /// <summary>
        /// Gets the byte size of the given file.
        /// </summary>
        /// <param name="path">metric file.</param>
        /// <returns>byte size of metric file.</returns>
        public long GetEnqueuedFileSize(String path)
        {
            return new FileInfo(path).Length;
        }

        /// <summary>
        /// Makes sure a metric folder exists.
        /// </summary>
        /// <param name="printerType">otlog printer type.</param>
        private void EnsureQueueDirectoryExists(String printerType)
        {
            Directory.CreateDirectory(Path.Combine(config.DataDir, printerType));
        }
    }
}
