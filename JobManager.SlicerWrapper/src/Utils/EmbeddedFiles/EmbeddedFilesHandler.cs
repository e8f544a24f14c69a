/*
 * Handles files on the embedded printer side. It derives the config, log, backup and temp support
 * folders from the registry root at construction. It zips the print config files into a per-job
 * backup, reads resin batch data from the embedded material batch file, maps gathered printer
 * files to paths inside a zip, and deletes support and backup zips older than eight hours. The
 * backup and resin reads log failures and return quietly. Deletion logs each failed file and goes
 * on. GatherPrinterFiles throws.
 */
using Common.Data.Helpers.Database.JobMgmt;
using Common.Data.Helpers.JobMgmt;
using Common.LoggerWrapper;
using Common.Shared.Compression;
using JobManager.SlicerWrapper.Utils.EmbeddedFiles.GatheringStrategies;
using PolyJetIntelligence.MaterialBatchNumber;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using JobManager.SlicerWrapper.Utils.Registry;

namespace JobManager.SlicerWrapper.Utils.EmbeddedFiles
{
    public class EmbeddedFilesHandler : IEmbeddedFilesHandler
    {
        private readonly IGatheringStrategyProvider _gatheringStrategyProvider;

        public string EmbeddedRootFolder { get; set; }
        public string EmbeddedConfigFolder { get; set; }
        public string EmbeddedLogsFolder { get; set; }
        public string EmbeddedJobsConfigBackupToCopy { get; set; }
        public string TempSupportFileFolder { get; set; }

        public EmbeddedFilesHandler(IGatheringStrategyProvider gatheringStrategyProvider, IRegistryService registryService)
        {
            _gatheringStrategyProvider = gatheringStrategyProvider ?? throw new ArgumentNullException(nameof(gatheringStrategyProvider));

            if (registryService == null)
            {
                throw new ArgumentNullException(nameof(registryService));
            }

            EmbeddedRootFolder = registryService.GetEmbeddedRootDirectoryPath();
            EmbeddedConfigFolder = Path.Combine(EmbeddedRootFolder, "Configs");
            EmbeddedLogsFolder = Path.Combine(EmbeddedRootFolder, "Log");

            EmbeddedJobsConfigBackupToCopy = Path.Combine(EmbeddedConfigFolder, "JobsConfigParametersBackup");
            // This is the same temp folder that BasePathsProvider computes, so
            // DeleteOldSupportFiles cleans the support zips from either source.
            TempSupportFileFolder = Path.Combine(Path.GetTempPath(), "JM_SUPPORT_FILES");
        }

        public void BackupJobConfigFiles(string jobIdToken)
        {
            // With no embedded config folder there is nothing to back up, so the method returns
            // without logging.
            if (!Directory.Exists(EmbeddedConfigFolder))
            {
                return;
            }

            try
            {
                Logger.Instance.Info("Finish to print job - will backup job config files");

                if (!Directory.Exists(EmbeddedJobsConfigBackupToCopy))
                {
                    Directory.CreateDirectory(EmbeddedJobsConfigBackupToCopy);
                }

                var directory = new DirectoryInfo(EmbeddedConfigFolder);
                // Keeps files whose name contains "Print" and whose extension is exactly ".cfg";
                // the comparison is case-sensitive, so a ".CFG" file is left out.
                var configFiles = directory.GetFiles("*Print*").Where(file => file.Extension == ".cfg");
                // The name is the job token plus a local day_month_year-hour_minute_second stamp.
                // Create mode refuses an existing file, so a second backup for the same token
                // within one second fails and is logged below.
                var backupDiskpath = Path.Combine(EmbeddedJobsConfigBackupToCopy, jobIdToken+"_"+DateTime.Now.ToString("dd_MM_yyyy-HH_mm_ss") + ".zip");

                // Disposing the archive at the end of the using block is what writes its central
                // directory.
                using (var jobConfigFilesZipFile = ZipFile.Open(backupDiskpath, ZipArchiveMode.Create))
                {
                    foreach (var configFile in configFiles)
                    {
                        jobConfigFilesZipFile.SafeCreateEntryFromFile(configFile.FullName, configFile.Name, CompressionLevel.Optimal);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("Failed to backup J750 config files", ex);
            }
        }

	    public MaterialCartridgeMetadata[] GetResinsDataFromEmbeddedBatchFile(JobDescriptor currentPrintingJob)
	    {
		    // A missing batch file gives an empty array, not an error.
		    var filePath = Path.Combine(EmbeddedConfigFolder, "Material batch number.htm");
		    if (!File.Exists(filePath))
		    {
			    return new MaterialCartridgeMetadata[0];
		    }

		    try
		    {
			    var materialBatchNumberParser = new MaterialBatchNumberParser();
			    var internalFormatString = File.ReadAllText(filePath);
			    // Only the last parsed entry is used; an empty parse result gives an empty array.
			    var log = materialBatchNumberParser.Parse(internalFormatString).ToArray();
			    var lastItem = log.LastOrDefault();

			    if (lastItem == null)
			    {
				    return new MaterialCartridgeMetadata[0];
			    }

			    // Tanks with a null or empty batch list are dropped, and each remaining tank
			    // contributes only its first batch. A tank counts as support material when its
			    // name is in the job's SupportMaterialKeyNames.
			    return lastItem.Tanks
				    .Where(t => t.Batches != null)
				    .Select(tank => new { tank , batch = tank.Batches.FirstOrDefault() })
				    .Where(c => c.batch != null)
				    .Select(c => new MaterialCartridgeMetadata { MaterialName = c.tank.MaterialName, MtlNumber = c.batch.MtlNumber, IsSupportMaterial = c.tank.MaterialName.In(currentPrintingJob.SupportMaterialKeyNames), TagId = c.batch.TagId })
				    .ToArray();
		    }
		    catch (Exception ex)
		    {
			    // Any failure, including a null SupportMaterialKeyNames rejected by In, is logged
			    // at Debug level and gives an empty array.
			    Logger.Instance.Debug("Failed to read and save MTL data from material batch file", ex);
			    return new MaterialCartridgeMetadata[0];
		    }
	    }

	    /// <summary>
	    /// Fills the caller's map from each gathered file's full path to zipFolderName joined with
	    /// the bare file name, e.g. …\Log\a.txt maps to other_embedded_files\a.txt. A key already
	    /// in the map is overwritten.
	    /// </summary>
	    public void GatherPrinterFiles(string path, IDictionary<string, string> fsToZipPathMap, string zipFolderName = "other_embedded_files", int maxFileCount = 0, ulong lastWriteUnixTimestamp = 0)
        {
            if (maxFileCount < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(maxFileCount), maxFileCount, "Value cannot be less than zero.");
            }

            // The provider gets the count and the timestamp turned back into a DateTime; the
            // default 0 gives the Unix epoch.
            var gatheringStrategy = _gatheringStrategyProvider.GetGatheringStrategy(path, maxFileCount, DateTimeExtensions.FromUnixTimestamp(lastWriteUnixTimestamp));
            var files = gatheringStrategy.GetFiles();

            foreach (var filePath in files)
            {
                var fileNameAndExtension = Path.GetFileName(filePath);
                if (fileNameAndExtension == null)
                {
                    // Path.GetFileName returns null only for a null path, so this stops on a null
                    // entry from the strategy.
                    throw new InvalidOperationException("'fileNameAndExtension' is null");
                }

                var zippedFilePath = Path.Combine(zipFolderName, fileNameAndExtension);
                fsToZipPathMap[filePath] = zippedFilePath;
            }
        }

        public void DeleteOldSupportFiles()
        {
            var oldTempSupportZips = Enumerable.Empty<string>();
            var oldConfigBackupZips = Enumerable.Empty<string>();
            if (Directory.Exists(TempSupportFileFolder))
            {
                var tempSupportDirectory = new DirectoryInfo(TempSupportFileFolder);
                // GetFiles lists the folder at once, but the Where filter is lazy and runs during
                // the foreach below, reading DateTime.Now again for each file.
                oldTempSupportZips = tempSupportDirectory.GetFiles().Where(file => file.CreationTime < DateTime.Now.AddHours(-8) && file.Extension == ".zip").Select(file => file.FullName);
            }

            if (Directory.Exists(EmbeddedJobsConfigBackupToCopy))
            {
               var configBackupDirectory = new DirectoryInfo(EmbeddedJobsConfigBackupToCopy);
                oldConfigBackupZips = configBackupDirectory.GetFiles().Where(file => file.CreationTime < DateTime.Now.AddHours(-8) && file.Extension == ".zip").Select(file => file.FullName);
            }
            var fullList = oldConfigBackupZips.Concat(oldTempSupportZips);
            foreach (var path in fullList)
            {
                try
                {
                    File.Delete(path);
                }
                catch (Exception ex)
                {
	                Logger.Instance.Error("Failed to delete old zipped file: " + path, ex);
                }
            }
        }

    }
}
