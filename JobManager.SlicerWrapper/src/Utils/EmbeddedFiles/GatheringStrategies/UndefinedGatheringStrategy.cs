/*
 * Handles paths the file system reports as neither a file nor a directory: GetFiles logs the
 * skipped path and always returns an empty sequence.
 */
using System.Collections.Generic;
using System.Linq;
using Common.LoggerWrapper;

namespace JobManager.SlicerWrapper.Utils.EmbeddedFiles.GatheringStrategies
{
    public class UndefinedGatheringStrategy : IGatheringStrategy
    {
        private readonly ICommonLoggerWrapper _logger;
        private readonly string _basePath;

        public UndefinedGatheringStrategy(string basePath, ICommonLoggerWrapper logger)
        {
            // basePath is not validated and is used only in the log message, so null or empty is
            // accepted.
            _basePath = basePath;
            this._logger = logger ?? throw new System.ArgumentNullException(nameof(logger));
        }

        public IEnumerable<string> GetFiles()
        {
            _logger.Info("Skipping gathering files from path '" + _basePath + "' because path is incorrect or file/directory is missing.");
            return Enumerable.Empty<string>();
        }
    }
}
