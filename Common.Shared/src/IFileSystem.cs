using System;
using System.Collections.Generic;
using System.IO;

namespace Common.Shared
{
    /// <summary>
    /// Abstraction over file access so callers can replace it in tests.
    /// </summary>
    public interface IFileSystem
    {
        /// <summary>
        /// Check whether the given path is a file or a directory
        /// </summary>
        Files.FileSystemEntryType GetFileSystemEntryType(string entryPath);

        IEnumerable<string> EnumerateFiles(string directoryPath, SearchOption searchOption = SearchOption.TopDirectoryOnly);
        
        /// <summary>
        /// Check if directory exists
        /// </summary>
        bool DirectoryExists(string directoryPath);

        /// <summary>
        /// Check if file exists
        /// </summary>
        bool FileExists(string filePath);

        /// <summary>
        /// Gets the file's length
        /// </summary>
        /// <param name="filePath">Path of file</param>
        /// <returns>The length of the file in bytes</returns>
        long GetFileLength(string filePath);

        /// <summary>
        /// Returns the last write time in local time.
        /// </summary>
        DateTime GetFileLastWriteTime(string filePath);

        /// <summary>
        /// Save a file's content
        /// </summary>
        void SaveFile(string filePath, Stream sourceStream, string expectedMD5Hash);

        /// <summary>
        /// Calulate MD5 check sum for the given file's content
        /// </summary>
        string CalulateMD5ForFile(FileInfo fileInfo);

        /// <summary>
        /// Save a file's content into a temp directory for further handling
        /// </summary>
        ITempFile SaveTempFile(Stream sourceStream, string expectedMD5Hash, string errorLogDetails);

        /// <summary>
        /// Returns 0 on failure as well as for an empty archive.
        /// </summary>
        long GetUncompressedZipFileSize(string compressedZipFilePath);

        string[] GetFilesSafe(string path, string searchPattern, SearchOption searchOption);

        string[] GetDirectoriesSafe(string path, string searchPattern, SearchOption searchOption);

        /// <summary>
        /// Creates the destination folder if it is missing.
        /// </summary>
        void Move(string source, string destination);

        /// <summary>
        /// Returns false after logging the error, and never throws.
        /// </summary>
        bool SafeDelete(string filePath);

        /// <summary>
        /// Delete a directory
        /// </summary>
        /// <param name="directoryPath">Path to the directory</param>
        /// <param name="forceRecursive">true to also delete not-empty directories</param>
        /// <returns>true if succeeded, false otherwise</returns>
        bool SafeDeleteDirectory(string directoryPath, bool forceRecursive = false);

        /// <summary>
        /// Returns -1 on failure.
        /// </summary>
        long GetDirectorySize(string path);

        Version GetMsiVersion(string installerFile);
        Version GetExeVersion(string installerFile);

        /// <summary>
        /// Calculate the MD5 of the given file and check if it equals the given check sum string
        /// </summary>
        /// <param name="filePath">Path of the file to check</param>
        /// <param name="md5Checksum">The check sum MD5 string</param>
        /// <returns>true if the file exists and its check sum matches, false otherwise</returns>
        bool VerifyFileMD5Checksum(string filePath, string md5Checksum);

        /// <summary>
        /// Get the JobManager temp file full path with .tmp extention
        /// </summary>
        /// <param name="cleanOldFiles"> If true check and delete temp files that were last accessed over a month ago </param>
        /// <returns>The temp file path</returns>
        string GetJobManagerTempFilePath(bool cleanOldFiles = true);

        /// <summary>
        /// Removes characters that are invalid in file names, along with trailing dots.
        /// </summary>
        string GetSanitizedFileName(string fileName);
    }
}
