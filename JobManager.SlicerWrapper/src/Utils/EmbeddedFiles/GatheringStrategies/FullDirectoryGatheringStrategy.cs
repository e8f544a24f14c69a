/*
 * Returns every file under a directory and its subdirectories, or nothing when their combined size
 * exceeds a shared byte limit. The constructor validates its arguments and requires the directory
 * to exist; GetFiles lists the files once, sums their lengths, and logs either the skip or the
 * gathering.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.LoggerWrapper;
using Common.Shared;

namespace JobManager.SlicerWrapper.Utils.EmbeddedFiles.GatheringStrategies
{
    public class FullDirectoryGatheringStrategy : IGatheringStrategy
    {
        /// <summary>
        /// Gets the maximum size of the directory to be gathered in bytes.
        /// </summary>
        /// <remarks>
        /// If directories exceed this threshold, the gathering will be cancelled.
        /// </remarks>
        public static long DirectorySizeThreshold = 200000000;

        private readonly string _basePath;
        private readonly ICommonLoggerWrapper _logger;
        private readonly IFileSystem _fileSystem;

        public FullDirectoryGatheringStrategy(string basePath, ICommonLoggerWrapper logger, IFileSystem fileSystem)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));

            if (string.IsNullOrEmpty(basePath))
            {
                throw new ArgumentException("Value cannot be null or empty.");
            }

            if (!_fileSystem.DirectoryExists(basePath))
            {
                throw new DirectoryNotFoundException("Could not find directory '" + basePath + "'.");
            }

            _basePath = basePath;
        }

        public IEnumerable<string> GetFiles()
        {
            // ToArray takes one snapshot, so the files that are measured are the files that are
            // returned.
            var directoryFiles = _fileSystem.EnumerateFiles(_basePath, SearchOption.AllDirectories).ToArray();
            var directorySize = directoryFiles.Sum(x => this._fileSystem.GetFileLength(x));
            // The test is strictly greater: exactly 200000000 bytes is still gathered, while files
            // of 150000000 and 60000000 bytes total 210000000 and are skipped. An empty directory
            // sums to zero and returns an empty array.
            if (directorySize > DirectorySizeThreshold)
            {
                _logger.Info($"Skipped gathering directory '{_basePath}' because its total size ({directorySize} bytes) is larger that the maximum allowed ({DirectorySizeThreshold} bytes).");
                return Enumerable.Empty<string>();
            }

            _logger.Info("Gathering directory '" + _basePath + "'.");

            return directoryFiles;
        }
    }
}
