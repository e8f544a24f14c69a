/*
 * Contract for embedded files: backing up job config files by a job token, deleting old support
 * files, adding files to a map from file-system path to zip path, and reading resin cartridge
 * metadata for a printing job.
 */
using System.Collections.Generic;
using Common.Data.Helpers.Database.JobMgmt;
using Common.Data.Helpers.JobMgmt;

namespace JobManager.SlicerWrapper.Utils.EmbeddedFiles {
    public interface IEmbeddedFilesHandler {
        void BackupJobConfigFiles(string jobIdToken);

        void DeleteOldSupportFiles();

        /// <summary>
        /// These defaults apply when the method is called through this interface.
        /// </summary>
        void GatherPrinterFiles(
            string path,
            IDictionary<string, string> fsToZipPathMap,
            string zipFolderName = "other_embedded_files",
            int maxFileCount = 0,
            ulong lastWriteUnixTimestamp = 0);

        MaterialCartridgeMetadata[] GetResinsDataFromEmbeddedBatchFile(JobDescriptor currentPrintingJob);
    }
}
