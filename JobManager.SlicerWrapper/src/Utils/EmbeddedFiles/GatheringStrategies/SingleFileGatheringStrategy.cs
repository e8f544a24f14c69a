/*
 * Gathers one file unless it has an .exe extension; the path must exist when the strategy is
 * built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.LoggerWrapper;
using Common.Shared;

namespace JobManager.SlicerWrapper.Utils.EmbeddedFiles.GatheringStrategies
{
    public class SingleFileGatheringStrategy : IGatheringStrategy
    {
        private readonly string _basePath;
        private readonly ICommonLoggerWrapper _logger;

        public SingleFileGatheringStrategy(string basePath, ICommonLoggerWrapper logger, IFileSystem fileSystem)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            // The file system is used only for the existence check below and is not kept.
            if (fileSystem == null) { throw new ArgumentNullException(nameof(fileSystem)); }

            if (string.IsNullOrEmpty(basePath)) { throw new ArgumentException("Value cannot be null or empty.", nameof(basePath)); }

            if (!fileSystem.FileExists(basePath))
            {
                throw new FileNotFoundException("Could not find file '" + basePath + "'.");
            }

            _basePath = basePath;
        }

        public IEnumerable<string> GetFiles()
        {
            // The extension test ignores case, so 'Setup.EXE' is skipped with a log entry and an
            // empty result. Otherwise a one-element array holding the path is returned.
            if (Path.GetExtension(_basePath)?.ToLower() == ".exe")
            {
                _logger.Info("Skipped gathering file '" + _basePath + "' because it has '.exe' extension.");
                return Enumerable.Empty<string>();
            }

            _logger.Info("Gathering file '" + _basePath + "'.");

            return new[] { _basePath };
        }
    }
}
