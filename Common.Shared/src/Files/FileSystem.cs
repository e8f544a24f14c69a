using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Common.Shared.Files
{
    public class FileSystem : IFileSystem
    {
        #region Fields and Constants

        /// <summary>
        /// The trailing backslash matters because the folder path is built by string concatenation.
        /// Every temp file path and the cleanup scan start from that folder.
        /// </summary>
        private const string JM_TEMP_FOLDER = @"JOB_MANAGER_TEMP\";

        /// <summary>
        /// Set only in the constructor; every temp path and the cleanup scan derive from it.
        /// </summary>
        private string JobManagerTempFolder { get; set; }

        #endregion Fields and Constants

        #region CTor

        public FileSystem()
        {
            // Path.GetTempPath already ends with a separator, so the result is
            // "<temp>\JOB_MANAGER_TEMP\".
            JobManagerTempFolder = Path.GetTempPath() + JM_TEMP_FOLDER;

            // Create temp directory if needed..
            CreateFolderIfNotExists();
        }

        #endregion

        #region Implementation of IFileSystem

        /// <summary>
        /// Null or empty input, and paths that exist as neither a file nor a directory, all give
        /// Undefined. Files are checked before directories.
        /// </summary>
        public FileSystemEntryType GetFileSystemEntryType(string entryPath)
        {
            if (string.IsNullOrEmpty(entryPath))
            {
                return FileSystemEntryType.Undefined;
            }

            if (File.Exists(entryPath))
            {
                return FileSystemEntryType.File;
            }

            if (Directory.Exists(entryPath))
            {
                return FileSystemEntryType.Directory;
            }

            return FileSystemEntryType.Undefined;
        }

        public IEnumerable<string> EnumerateFiles(string directoryPath, SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            return Directory.EnumerateFiles(directoryPath, "*", searchOption);
        }

        public bool DirectoryExists(string directoryPath)
        {
            return Directory.Exists(directoryPath);
        }

        public bool FileExists(string filePath)
        {
            return File.Exists(filePath);
        }

        /// <summary>
        /// Throws ArgumentNullException for null and FileNotFoundException when the file is absent,
        /// so no length is ever returned for a missing file.
        /// </summary>
        public long GetFileLength(string filePath)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException("filePath");
            }

            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("Could not find file '" + filePath + "'.");
            }

            var file = new FileInfo(filePath);
            return file.Length;
        }

        /// <summary>
        /// Same checks as GetFileLength; the returned time is local time.
        /// </summary>
        public DateTime GetFileLastWriteTime(string filePath)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException("filePath");
            }

            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("Could not find file '" + filePath + "'.");
            }

            var file = new FileInfo(filePath);
            return file.LastWriteTime;
        }

        public ITempFile SaveTempFile(Stream sourceStream, string expectedMD5Hash, string errorLogDetails)
        {
            // Save options files into JM_TEMP_FOLDER folder so they will be moved/cleaned up after the file is moved to its permanent location
            var tempFileName = GetJobManagerTempFilePath();
            // The folder may have been removed since the constructor ran, so it is recreated
            // before writing.
            CreateFolderIfNotExists();
            LoggerWrapper.Logger.Instance.Info("SaveTempFile called, going to use temp file " + tempFileName);

            // FileMode.Create overwrites any existing file at that path. The stream is closed
            // before hashing because FileShare.None would otherwise block the read done by
            // CalulateMD5ForFile.
            using (var fs = new FileStream(tempFileName, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                // A seekable stream is rewound so the whole content is copied. A non-seekable
                // stream copies only from its current position, which can then fail the checksum.
                if (sourceStream.CanSeek)
                {
                    sourceStream.Seek(0, SeekOrigin.Begin);
                }
                sourceStream.CopyTo(fs);
            }

            LoggerWrapper.Logger.Instance.Info("Finished to copy the file");

            string actualMD5Hash;
            // The comparison is case-sensitive against 32 uppercase hex characters, so a lowercase
            // expected hash never matches.
            if (VerifyFileMD5Checksum(tempFileName, expectedMD5Hash, out actualMD5Hash))
            {
                LoggerWrapper.Logger.Instance.Info("Checksum check passed");

                // Create the actual TempFile which handles delete on dispose etc.
                return new TempFile(this, tempFileName);
            }

            LoggerWrapper.Logger.Instance.Error("Checksum check failed");
            // The failed copy is deleted before throwing. errorLogDetails is used only in the
            // exception message.
            SafeDelete(tempFileName);
            throw new ChecksumMismatchException("A file received by the printer had a different check sum than expected. The file should have been saved to '" + errorLogDetails +
                                   "', Expected hash: " + expectedMD5Hash + ", actual hash: " + actualMD5Hash);
        }

        /// <summary>
        /// Sums each entry's uncompressed Length. Any failure, such as a missing or corrupt
        /// archive, is logged and returns 0, the same value an empty archive gives.
        /// </summary>
        public long GetUncompressedZipFileSize(string compressedZipFilePath)
        {
            try
            {
                var totalUncompressedSize = 0L;
                using (var file = System.IO.Compression.ZipFile.OpenRead(compressedZipFilePath))
                {
                    totalUncompressedSize += file.Entries.Sum(entry => entry.Length);
                }
                return totalUncompressedSize;
            }
            catch (Exception e)
            {
                LoggerWrapper.Logger.Instance.Error("Calculating uncompressed zip file failed. Path: " + compressedZipFilePath + ".", e);
                return 0;
            }
        }

        /// <summary>
        /// Each call only builds a new GUID-based path; no file is created. By default the call
        /// also runs the stale-file cleanup.
        /// </summary>
        public string GetJobManagerTempFilePath(bool cleanOldFiles = true)
        {
            // Cleanup temp JobManager folder
            if (cleanOldFiles)
            {
                CleanupOldTempFiles();
            }

            // We need to create a unique file name for each slice
            return Path.Combine(JobManagerTempFolder, Guid.NewGuid() + ".tmp");
        }

        public string GetJobManagerTempFolder()
        {
            return JobManagerTempFolder;
        }

        /// <summary>
        /// Deletes top-level .tmp files in the temp folder whose last access is more than one month
        /// before now. Errors are logged and swallowed, so the cleanup never throws to its caller.
        /// </summary>
        public void CleanupOldTempFiles()
        {
            var dir = new DirectoryInfo(JobManagerTempFolder);
            try
            {
                if (dir.Exists)
                {
                    // GetFiles runs once and returns a fixed array, but the Where is deferred.
                    // Count and the delete loop each re-apply the age filter against DateTime.Now.
                    var filesToDelete = dir.GetFiles("*.tmp", SearchOption.TopDirectoryOnly).Where(f => f.LastAccessTime < DateTime.Now.AddMonths(-1));
                    var count = filesToDelete.Count();
                    if (count == 0)
                    {
                        LoggerWrapper.Logger.Instance.Info("Nothing to delete...");
                    }
                    else
                    {
                        LoggerWrapper.Logger.Instance.Info(string.Format("Going to delete ${0} files", count));
                        filesToDelete.ForEach(file => {
                            // A failure on one file is logged and the loop moves on to the
                            // remaining files.
                            try
                            {
                                LoggerWrapper.Logger.Instance.Info("Trying to delete $" + file.Name);
                                file.Delete();
                            }
                            catch (Exception e)
                            {
                                LoggerWrapper.Logger.Instance.Error("Failed to cleanup file " + file.Name + " \n ", e);
                            }
                            ;
                        }
                        );
                    }
                }
                else
                {
                    LoggerWrapper.Logger.Instance.Error("Temp directory " + JobManagerTempFolder + " not exists!");
                }
            }
            catch (Exception e)
            {
                // We looked over an exception while trying to cleanup temp files, we should ignore and try again later
                LoggerWrapper.Logger.Instance.Error("Failed to cleanup temp JobManager folder " + JobManagerTempFolder + " \n" , e);
            }
        }

        /// <summary>
        /// The content is written to the temp folder and moved to filePath only after the checksum
        /// passes. On a mismatch, ChecksumMismatchException propagates and nothing is written at
        /// filePath.
        /// </summary>
        public void SaveFile(string filePath, Stream sourceStream, string expectedMD5Hash)
        {
            using (var tempFile = SaveTempFile(sourceStream, expectedMD5Hash, filePath))
            {
                // Move the temp file to the final file (Using move so it saves proper date and time stamps)
                tempFile.Move(filePath);
            }

            // The size is read from the final path after the move; it is logged only.
            float fileSizeInMB = GetFileSizeInMB(filePath);
            LoggerWrapper.Logger.Instance.Debug(string.Format("Finish to save the file, size is {0} MB. ", fileSizeInMB));
        }

        /// <summary>
        /// Produces uppercase hex without separators, for example 32 characters such as
        /// "9E107D9D...", which is the format VerifyFileMD5Checksum compares against.
        /// </summary>
        public string CalulateMD5ForFile(FileInfo fileInfo)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                using (var stream = fileInfo.OpenRead())
                {
                    return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", string.Empty);
                }
            }
        }

        /// <summary>
        /// Any exception, such as a missing directory or denied access, is logged as a warning and
        /// yields an empty array.
        /// </summary>
        public string[] GetFilesSafe(string path, string searchPattern, SearchOption searchOption)
        {
            try
            {
                return Directory.GetFiles(path, searchPattern, searchOption);
            }
            catch (Exception e)
            {
                LoggerWrapper.Logger.Instance.Warn("Fail to get list of '" + searchPattern + "' files in '" + path + "'", e);
                return new string[0];
            }
        }

        public string[] GetDirectoriesSafe(string path, string searchPattern, SearchOption searchOption)
        {
            try
            {
                return Directory.GetDirectories(path, searchPattern, searchOption);
            }
            catch (Exception e)
            {
                LoggerWrapper.Logger.Instance.Warn("Fail to get list of '" + searchPattern + "' directories in '" + path + "'", e);
                return new string[0];
            }
        }

        /// <summary>
        /// The destination directory is created first because File.Move fails when the target
        /// directory is missing. File.Move still throws if the destination file already exists.
        /// </summary>
        public void Move(string source, string destination)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(destination));
            File.Move(source, destination);
        }

        /// <summary>
        /// File.Delete does not throw for a file that does not exist, so a missing file also
        /// returns true.
        /// </summary>
        public bool SafeDelete(string filePath)
        {
            try
            {
                File.Delete(filePath);
                return true;
            }
            catch (Exception e)
            {
                LoggerWrapper.Logger.Instance.Error("Fail to delete '" + filePath + "'. Ignoring the error and continue.", e);
                return false;
            }
        }

        /// <summary>
        /// Returns true when the directory does not exist. When not forced, a directory holding any
        /// file or subdirectory returns false and is left in place. Exceptions are logged and
        /// return false.
        /// </summary>
        public bool SafeDeleteDirectory(string directoryPath, bool forceRecursive = false)
        {
            try
            {
                if (Directory.Exists(directoryPath))
                {
                    if (!forceRecursive)
                    {
                        if (Directory.GetFileSystemEntries(directoryPath).Any())
                        {
                            return false;
                        }
                    }
                    Directory.Delete(directoryPath, forceRecursive);
                }
                return true;
            }
            catch (Exception e)
            {
                LoggerWrapper.Logger.Instance.Error("Fail to delete folder '" + directoryPath + "'. Ignoring the error and continue.", e);
                return false;
            }
        }

        public long GetDirectorySize(string path)
        {
            try
            {
                // Recurses through all subdirectories. A failure returns -1, which keeps it
                // distinct from an empty directory's 0.
                return Directory.GetFiles(path, "*", SearchOption.AllDirectories).Sum(f => new FileInfo(f).Length);
            }
            catch (Exception e)
            {
                LoggerWrapper.Logger.Instance.Error("GetDirectorySize on '" + path + "' failed.", e);
                return -1;
            }
        }

        public float GetFileSizeInMB(string filePath)
        {
            try
            {
                // Divides bytes by 1024 twice; for example, 5,242,880 bytes gives 5.0. Any failure
                // returns 0.
                return new FileInfo(filePath).Length / 1024f / 1024f;
            }
            catch (Exception e)
            {
                LoggerWrapper.Logger.Instance.Error("Failed to get FileSize of '" + filePath + "' failed.", e);
                return 0;
            }
        }

        /// <summary>
        /// Reads the ProductVersion row from the installer's Property table through the Windows
        /// Installer API. Any failure, including an unreadable file, is logged and gives 0.0.0.0.
        /// </summary>
        public Version GetMsiVersion(string installerFile)
        {
            Version version = null;
            LoggerWrapper.Logger.Instance.Debug("GetMsiVersion called for [" + installerFile +"]");

            try
            {
                using (var database = new Microsoft.Deployment.WindowsInstaller.Database(installerFile,
                    Microsoft.Deployment.WindowsInstaller.DatabaseOpenMode.ReadOnly))
                {
                    using (var view = database.OpenView("SELECT * FROM Property WHERE Property = 'ProductVersion'"))
                    {
                        view.Execute();

                        // Fetch gives null when no ProductVersion row exists. GetString then
                        // throws, and the catch turns that into 0.0.0.0.
                        using (var record = view.Fetch())
                        {
                            // Record fields are 1-based, so field 2 is the property value. An
                            // unparsable string leaves version null, which also ends as 0.0.0.0.
                            Version.TryParse(record.GetString(2), out version);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LoggerWrapper.Logger.Instance.Warn("Fail to get MSI version from file " + installerFile + ". Return 0.0.0.0", e);
                version = null;
            }


            return version ?? new Version(0, 0, 0, 0);
        }

        public Version GetExeVersion(string installerFile)
        {
            string versionString = "0.0.0.0";
            LoggerWrapper.Logger.Instance.Debug("GetExeVersion called for [" + installerFile + "]");

            try
            {
                versionString = System.Diagnostics.FileVersionInfo.GetVersionInfo(installerFile).FileVersion ?? versionString;
            }
            catch (Exception e)
            {
                LoggerWrapper.Logger.Instance.Error("Fail to get Exe version from file " + installerFile + ". Return 0.0.0.0", e);
            }

            // A FileVersion that is not a dotted numeric string gives 0.0.0.0.
            Version version;
            return Version.TryParse(versionString, out version) ? version : new Version(0, 0, 0, 0);
        }

        /// <summary>
        /// The first alternative removes a trailing run of invalid characters followed by dots at
        /// the end of the name. The second removes invalid characters anywhere. For example,
        /// "re:port?.." becomes "report", and "name..." becomes "name".
        /// </summary>
        public string GetSanitizedFileName(string fileName)
        {
            var invalidChars = System.Text.RegularExpressions.Regex.Escape(new string(Path.GetInvalidFileNameChars()));
            var regex = string.Format(@"([{0}]*\.+$)|([{0}]+)", invalidChars);

            return System.Text.RegularExpressions.Regex.Replace(fileName, regex, "");
        }

        /// <summary>
        /// Public overload that discards the computed hash.
        /// </summary>
        public bool VerifyFileMD5Checksum(string filePath, string expectedMD5Hash)
        {
            string actualMD5;
            return VerifyFileMD5Checksum(filePath, expectedMD5Hash, out actualMD5);
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// A missing file returns false with a null hash, so callers can tell "not found" from
        /// "mismatch" by that hash.
        /// </summary>
        private bool VerifyFileMD5Checksum(string filePath, string expectedMD5Hash, out string actualMD5Hash)
        {
            if (!FileExists(filePath))
            {
                actualMD5Hash = null;
                return false;
            }

            var fileInfo = new FileInfo(filePath);
            actualMD5Hash = CalulateMD5ForFile(fileInfo);

            return (expectedMD5Hash == actualMD5Hash);
        }

        private void CreateFolderIfNotExists()
        {
            // Create temp directory if needed..
            if (!Directory.Exists(JobManagerTempFolder))
            {
                Directory.CreateDirectory(JobManagerTempFolder);
            }

        }

        #endregion Private Methods
    }
}
