/*
 * Returns up to a set number of the most recently written files directly inside one directory,
 * leaving out .exe files and files not written after a given time. GetFiles runs the query once,
 * logs the limits it used, and returns the resulting array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.LoggerWrapper;
using Common.Shared;

namespace JobManager.SlicerWrapper.Utils.EmbeddedFiles.GatheringStrategies
{
    public class LatestChangesDirectoryGatheringStrategy : IGatheringStrategy
    {
        private readonly string _basePath;
        private readonly IFileSystem _fileSystem;
        private readonly DateTime _lastWriteTimeThreshold;
        private readonly ICommonLoggerWrapper _logger;
        private readonly int _maxFileCount;

        public LatestChangesDirectoryGatheringStrategy(string basePath, int maxFileCount, DateTime lastWriteTimeThreshold,
                                                       ICommonLoggerWrapper logger, IFileSystem fileSystem)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));

            if (string.IsNullOrEmpty(basePath))
            {
                throw new ArgumentException("Value cannot be null or empty", nameof(basePath));
            }
            if (!_fileSystem.DirectoryExists(basePath))
            {
                throw new DirectoryNotFoundException("Could not find directory '" + basePath + "'.");
            }

            _basePath = basePath;

            // Checked after the path, so a bad path is reported first. Zero is rejected here, and
            // the provider sends zero to the full-directory strategy instead.
            if (maxFileCount <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(maxFileCount), maxFileCount, "Value cannot be zero or negative.");
            }

            _maxFileCount = maxFileCount;

            _lastWriteTimeThreshold = lastWriteTimeThreshold;
        }

        public IEnumerable<string> GetFiles()
        {
            // Subdirectories are not searched, and the extension test ignores case. Take a
            // threshold of 10:00 and a count of 1, with a.txt at 10:05, b.txt at 10:03, c.EXE at
            // 10:06 and d.txt at 09:50. c is dropped, the order is a, b, d, the time filter keeps
            // a and b, and Take returns a.
            IEnumerable<string> filesInfo = _fileSystem.EnumerateFiles(_basePath, SearchOption.TopDirectoryOnly)
                                              .Where(x => Path.GetExtension(x).ToLower() != ".exe")
                                              .Select(x => new {FilePath = x, LastWriteTime = _fileSystem.GetFileLastWriteTime(x)})
                                              .OrderByDescending(x => x.LastWriteTime)
                                              .Where(x => x.LastWriteTime > this._lastWriteTimeThreshold)
                                              .Select(x => x.FilePath)
                                              .Take(_maxFileCount);
            // Materialized before logging, so the query runs once and callers get a fixed array.
            string[] files = filesInfo.ToArray();

            this._logger.Info($"Gathering up to {_maxFileCount} file(s) that are " +
                             $"newer than '{this._lastWriteTimeThreshold:yyyy-MM-dd HH:mm:ss.fff}' " +
                             "from directory '" + _basePath + "'.");

            return files;
        }
    }
}
