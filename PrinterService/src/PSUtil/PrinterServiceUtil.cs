/*
 * ZIP helpers. One decides whether a path names a ZIP archive from its extension and its first
 * four bytes. The other packs given files into a new archive in the temp folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace PrinterService.PSUtil
{
    public static class PrinterServiceUtil
    {
        /// <summary>
        /// Returns false without opening the file unless the extension is exactly ".zip". The
        /// comparison is case-sensitive, so "A.ZIP" is rejected. A missing file makes FileStream
        /// throw. FileShare.ReadWrite lets it read a file that another process holds open for
        /// writing.
        /// </summary>
        public static bool IsZipFile(string filepath)
        {
            if (string.IsNullOrEmpty(filepath))
            {
                throw new ArgumentException("Must specify a filepath");
            }

            if (Path.GetExtension(filepath) != ".zip")
            {
                return false;
            }

            using (FileStream fs = new FileStream(filepath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                try
                {
                    var buffer = new byte[4];
                    // If the file is shorter than four bytes, the rest of the buffer stays zero.
                    fs.Read(buffer, 0, 4);
                    return IsZipCompressedData(buffer);
                }
                finally
                {
                    fs.Seek(0, SeekOrigin.Begin);
                }
            }
        }

        /// <summary>
        /// Each key is a source file path and each value is the entry name inside the archive. The
        /// returned file is left for the caller to own.
        /// </summary>
        public static string CreateZipFile(Dictionary<string, string> filesToInclude)
        {
            var zipFilePath = Path.GetTempPath() + Guid.NewGuid() + ".zip";

            using (var zipFile = ZipFile.Open(zipFilePath, ZipArchiveMode.Create))
            {
                foreach (var keyValuePair in filesToInclude)
                {
                    zipFile.CreateEntryFromFile(keyValuePair.Key, keyValuePair.Value);
                }
            }

            return zipFilePath;
        }

        private static bool IsZipCompressedData(byte[] data)
        {
            int signature = BitConverter.ToInt32(data, 0);
            return signature == 67324752;
        }
    }
}
