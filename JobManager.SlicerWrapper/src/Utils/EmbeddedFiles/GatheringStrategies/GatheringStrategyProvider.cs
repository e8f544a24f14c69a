/*
 * Chooses a gathering strategy for a path from the entry type the file system reports. A file gets
 * the single-file strategy, a directory gets the full or latest-changes strategy depending on
 * maxFileCount, and any other type gets the undefined strategy, which gathers nothing. The logger
 * and file system are handed on to each strategy.
 */
using System;

using Common.LoggerWrapper;
using Common.Shared;
using Common.Shared.Files;

namespace JobManager.SlicerWrapper.Utils.EmbeddedFiles.GatheringStrategies
{
    public class GatheringStrategyProvider : IGatheringStrategyProvider
    {
        private readonly IFileSystem _fileSystem;
        private readonly ICommonLoggerWrapper _logger;

        public GatheringStrategyProvider(ICommonLoggerWrapper logger, IFileSystem fileSystem)
        {
            _logger     = logger    ?? throw new ArgumentNullException(nameof(logger));
            _fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
        }

        public IGatheringStrategy GetGatheringStrategy(string path, int maxFileCount, DateTime lastWriteTimeThreshold)
        {
            var fileSystemEntryType = _fileSystem.GetFileSystemEntryType(path);

            switch (fileSystemEntryType)
            {
                case FileSystemEntryType.File:
                    return new SingleFileGatheringStrategy(path, this._logger, _fileSystem);

                case FileSystemEntryType.Directory:
                    // Checked only for directories; file paths ignore maxFileCount and
                    // lastWriteTimeThreshold.
                    if (maxFileCount < 0)
                    {
                        throw new ArgumentOutOfRangeException(nameof(maxFileCount), maxFileCount, "Value cannot be negative.");
                    }

                    // Zero means no count limit, so the whole directory is gathered and the time
                    // threshold is unused; any positive count takes the branch below.
                    if (maxFileCount == 0)
                    {
                        return new FullDirectoryGatheringStrategy(path, this._logger, _fileSystem);
                    }

                    return new LatestChangesDirectoryGatheringStrategy(path, maxFileCount, lastWriteTimeThreshold, this._logger, _fileSystem);

                default:
                    return new UndefinedGatheringStrategy(path, this._logger);
            }
        }
    }
}
