using System;
using System.IO;

using Common.Shared.Settings;

namespace JobManager.SlicerWrapper.Spoolers
{
    /// <summary>
    /// Class provides access to Cyclone data operations
    /// </summary>
    public class CycloneConfiguration
    {
        private readonly string _cycloneInstallerUploadFilesPath;
        private readonly string _calibrationFileUploadDir;

        /// <summary>
        /// Reads the upload directories from configuration and creates them when missing.
        /// </summary>
        /// <param name="configurationWrapper">Configuration holding the upload directory settings.</param>
        public CycloneConfiguration(IConfigurationWrapper configurationWrapper)
        {
            // Both keys are required. Missing or empty values throw before any directory is
            // created, so a bad config leaves the disk untouched.
            _cycloneInstallerUploadFilesPath = configurationWrapper.AppSettings["CycloneUploadFilePath"];
            if (string.IsNullOrEmpty(_cycloneInstallerUploadFilesPath))
            {
                throw new Exception("The config key 'CycloneUploadFilePath' must be set to specify where Cyclone installers will be stored.");
            }

            _calibrationFileUploadDir = configurationWrapper.AppSettings["CalibrationFileUploadPath"];
            if (string.IsNullOrEmpty(_calibrationFileUploadDir))
            {
                throw new Exception("The config key 'CalibrationFileUploadPath' must be set to specify where Calibration file will be stored.");
            }

            // Creation happens in the constructor, so constructing this class has side effects on
            // disk and needs write access. CreateDirectory also builds any missing parent folders.
            if (!Directory.Exists(_cycloneInstallerUploadFilesPath))
            {
                Directory.CreateDirectory(_cycloneInstallerUploadFilesPath);
            }

            if (!Directory.Exists(_calibrationFileUploadDir))
            {
                Directory.CreateDirectory(_calibrationFileUploadDir);
            }
        }

        /// <summary>
        /// Upload Cyclone installer path
        /// </summary>
        public string CycloneInstallationUploadDir => _cycloneInstallerUploadFilesPath;

        /// <summary>
        /// Upload the newest calibraion files path
        /// </summary>
        public string CalibrationFileUploadDir => _calibrationFileUploadDir;
    }
}
