/*
 * Adds a ZipArchive extension that copies a file into a new entry. The source file is opened
 * before the entry is created, so a missing file throws before the archive gains an entry. The
 * entry's timestamp is set before the bytes are copied into it, and the new entry is returned.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace Common.Shared.Compression
{
    public static class ZipArchiveExtensions
    {
        public static ZipArchiveEntry SafeCreateEntryFromFile(this ZipArchive destination, string sourceFileName, string entryName,
            CompressionLevel compressionLevel)
        {
            // FileShare.ReadWrite lets the copy go ahead while another process still has the
            // source file open for writing.
            using (Stream stream = File.Open(sourceFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                ZipArchiveEntry zipArchiveEntry = destination.CreateEntry(entryName, compressionLevel);

                DateTime lastWriteTime = File.GetLastWriteTime(sourceFileName);
                // Zip entry timestamps use the DOS date format, which covers only the years 1980
                // to 2107. Files dated outside that range are set to the start of 1980 rather than
                // failing when LastWriteTime is assigned.
                if (lastWriteTime.Year < 1980 || lastWriteTime.Year > 2107)
                {
                    lastWriteTime = new DateTime(1980, 1, 1, 0, 0, 0);
                }

                zipArchiveEntry.LastWriteTime = lastWriteTime;

                using (Stream destinationStream = zipArchiveEntry.Open())
                {
                    stream.CopyTo(destinationStream);
                }

                return zipArchiveEntry;
            }
        }
    }
}
