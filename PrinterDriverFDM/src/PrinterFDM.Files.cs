/*
 * Fetches files from an FDM printer (job log, config, status file, camera images, job history) and
 * submits print jobs, running each driver call on a background task. Most downloads write to temp
 * paths through ExecuteOperation, which retries with exponential backoff and, once attempts run
 * out, checks reachability to choose between an offline exception and the last error. Higher-level
 * methods build on these downloads: GetPrinterHistory parses the job log, GetSupportFiles zips the
 * job log, config and status file, and GetSanitizedPrinterFiles sanitizes the job log and config
 * using watermarks parsed from JSON. Callers receive file paths and own those files unless the
 * method deletes them in its own cleanup.
 */
using FDMStatusTypes;
using Newtonsoft.Json;
using NLog;
using Polly;
using PrinterDriverFDM.Facade;
using PrinterDriverFDM.LogSanitizer;
using PrinterDriverFDM.PrinterConfig;
using PrinterService;
using PrinterService.Exceptions;
using PrinterService.PSUtil;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;


namespace PrinterDriverFDM
{
    public partial class PrinterFDM : IPrinterRemote, IPrinter
    {
        /// <summary>
        /// Always reports success without contacting the printer.
        /// </summary>
        public Task<bool> Authenticate(CancellationToken cancellationToken)
        {
            return Task.FromResult(true);
        }

        public async Task<IPrinterHistory> GetPrinterHistory(CancellationToken cancellationToken, int jobMaxCount,
            string watermark)
        {
            // Starts with a value so the finally block has something to pass to Delete when
            // GetJobLog throws before assigning.
            string jobLogFile = "";
            try
            {
                // Read before the download, so a failure here is wrapped in the same exception as
                // download or parse errors.
                var type = ModelType.Value;   // required by parser
                jobLogFile = await GetJobLog(cancellationToken);
                // The `as` cast yields null instead of throwing if the parser result does not
                // implement IPrinterHistory.
                return _logParser.ParseJobHistoryFromJobLogFile(jobLogFile, jobMaxCount, watermark, type) as IPrinterHistory;
            }
            catch (Exception ex)
            {
                throw new PrinterHistoryParsingException(
                    "Failed getting printer history for printer {id:" + UniqueId + ", ip: " + IpAddress + "}", ex);
            }
            finally
            {
                // Runs whether parsing succeeded or failed, so the raw job log never outlives this
                // call.
                _filesystem.Delete(jobLogFile);
            }
        }

        public Task<string> GetJobLog(CancellationToken cancellationToken)
        {
            return Task.Run(() =>
            {
                // GetTempFileName creates an empty file on disk and returns its path. The driver
                // writes into it, and the caller owns the file afterwards.
                string joblogFilename = System.IO.Path.GetTempFileName();
                // Failed attempts are logged and retried. A final failure is thrown out of the
                // task.
                ExecuteOperation(() => {
                        _printerDriverFdm.GetJobLog(this, joblogFilename);
                    },
                    ex => Logger.Error(ex, "request to get job log failed"));

                return joblogFilename;
            }, cancellationToken);

        }

        public Task<string> GetSupportFiles(CancellationToken cancellationToken)
        {
            // All three downloads start here and run concurrently. Only the status download
            // ignores the caller's token, so it continues even after cancellation.
            var jobLogFileTask = GetJobLog(cancellationToken);
            // GetTempPath ends with a directory separator, so plain concatenation places the file
            // directly in the temp folder.
            var newTempConfigFile = System.IO.Path.GetTempPath() + Guid.NewGuid() + ".txt";
            var configFileTask = GetConfig(newTempConfigFile, cancellationToken);
            var newTempstatusfile = System.IO.Path.GetTempPath() + Guid.NewGuid() + ".xml";
            var statusFileTask = GetStatusFile(newTempstatusfile, CancellationToken.None);

            return Task.Run(() =>
            {
                // Result blocks this pool thread until each download finishes. A failed download
                // surfaces here wrapped in an AggregateException, before the zip is built.
                var jobLogFile = jobLogFileTask.Result;
                var configFile = configFileTask.Result;
                var statusfile = statusFileTask.Result;
                // Maps each source temp path to its entry name inside the archive, all under one
                // folder.
                var zipFile = PrinterServiceUtil.CreateZipFile(new System.Collections.Generic.Dictionary<string, string>
                {
                    {jobLogFile, "fdm_support_files/job_log.txt"},
                    {configFile, "fdm_support_files/config_file.txt"},
                    {statusfile, "fdm_support_files/status.xml"}
                });
                // The sources are removed once zipped. Only the zip path returned to the caller
                // remains.
                System.IO.File.Delete(jobLogFile);
                System.IO.File.Delete(configFile);
                System.IO.File.Delete(statusfile);
                return zipFile;
            }, cancellationToken);
        }


        public Task<string> GetConfig(string filePath, CancellationToken cancellationToken)
        {
            return Task.Run(() => {
                // The driver writes directly to filePath, and the same path is returned so callers
                // can pick any location.
                ExecuteOperation(() => _printerDriverFdm.GetConfig(this, filePath),
                             ex => Logger.Error(ex, "request to get config failed"));
                    return filePath;
            
            }, cancellationToken);
        }

        public Task<string> GetConfig(CancellationToken cancellationToken)
        {
            // Unlike the paths in GetSupportFiles, this temp name has no extension.
            return GetConfig(System.IO.Path.GetTempPath() + Guid.NewGuid(), cancellationToken);
        }

        public async Task<ISanitizedLogs> GetSanitizedPrinterFiles(string printerWatermark, CancellationToken cancellationToken)
{
    // Both stay null until their download succeeds, so the finally block deletes only what was
    // actually fetched.
    string joblogFilename = null, configFilePath = null;
    try
    {
        // Never null: an unparsable watermark falls back to a default instance.
        FDMWatermarks watermarks = ParseFdmLogWatermarks(printerWatermark);
        FdmSanitizedLogs result = new FdmSanitizedLogs();

        // Get Job Log
        joblogFilename = await GetJobLog(cancellationToken);
        string sanitizedJoblogFilename = System.IO.Path.GetTempPath() + Guid.NewGuid() + ".sanitized.joblog";
        // Reads the raw job log and writes a filtered copy to a new temp path. Only the raw file
        // is deleted in the finally block below.
        SanitizedJobLogFile sanitizedLog = _jobLogSanitizer.Sanitize(joblogFilename,
            watermarks.JobLogWatermark, sanitizedJoblogFilename);
        result.AddJobLog(sanitizedLog);

        // Get Config file
        configFilePath = await GetConfig(cancellationToken);
        var configFiles = _configParser.Parse(configFilePath, watermarks);
        result.AddConfigLogs(configFiles, watermarks);

        return result;
    }
    catch (Exception ex)
    {
        throw new SanitizedLogException(
            "Failed getting sanitized logs for printer {id:" + UniqueId + ", ip: " + IpAddress + "}", ex);
    }
    finally
    {
        // Cleanup temporary files
        if (configFilePath != null)
        {
            _filesystem.Delete(configFilePath);
        }
        if (joblogFilename != null)
        {
            _filesystem.Delete(joblogFilename);
        }
    }
}


        private FDMWatermarks ParseFdmLogWatermarks(string printerWatermark)
        {
            FDMWatermarks watermarks = null;
            try
            {
                // Malformed JSON is logged and leaves watermarks null. A null deserialization
                // result takes the same fallback path below.
                watermarks = JsonConvert.DeserializeObject<FDMWatermarks>(printerWatermark);
            }
            catch (JsonException jsonException)
            {
                Logger.Error("JSON watermark parsing error", jsonException);
            }
            // The warning includes the raw watermark text so the bad input is visible in the log.
            if (watermarks == null)
            {
                watermarks = new FDMWatermarks();
                Logger.Warn(
                    $"Failed parsing watermark \"{printerWatermark}\" for printer {UniqueId}, using default");
            }
            return watermarks;
        }

        public Task<string> GetStatusFile(string filePath, CancellationToken cancellationToken)
        {
            return Task.Run(() =>
            {
                // Same pattern as GetConfig: the driver writes to the given path, and that path is
                // returned.
                ExecuteOperation(() => _printerDriverFdm.GetStatusFile(this, filePath),
                    ex => Logger.Error(ex, "request to get config failed"));
                return filePath;
            }, cancellationToken);

        }

        /// <summary>
        /// Runs the operation once, then retries up to MaxRetryAttempts times, waiting 2^n seconds
        /// before retry n. With 3 retries, that means 4 attempts with waits of 2, 4 and 8 seconds,
        /// about 14 seconds in total. failureAction runs before each retry, not after the last
        /// attempt. An exception thrown from failureAction ends the retries and becomes the
        /// captured final exception.
        /// </summary>
        private void ExecuteOperation(Action operation, Action<Exception> failureAction)
        {
            var policyResult = Policy
                .Handle<Exception>()
                .WaitAndRetry(MaxRetryAttempts, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)),
                    (exception, timeSpan) => failureAction(exception))
                .ExecuteAndCapture(() => operation());

            if (policyResult.Outcome == OutcomeType.Successful)
            {
                return;
            }

            // Reachability is checked only after every attempt has failed. An unreachable printer
            // is marked offline and reported as PrinterOfflineException; otherwise the last error
            // is rethrown as is.
            if (!_printerDriverFdm.CouldBeReached(this))
            {
                HandleOfflinePrinter(policyResult.FinalException);
                throw new PrinterOfflineException(policyResult.FinalException.Message, policyResult.FinalException);
            }

            throw policyResult.FinalException;
        }

        /// <summary>
        /// Checks run in order and the first match wins: confidential job, then camera disabled,
        /// then no working camera. They read cached status, so callers refresh the cache first.
        /// </summary>
        private void CheckCameraImageState()
        {
            if(_psi.Confidential)
                throw new CameraImageException("Printer ID: " + UniqueId + "- Processing confidential job.");
            if(!_psi.CameraEnabled)
                throw new CameraImageException("Printer ID: " + UniqueId + "- Camera is disabled");
            if(!_psi.HasCamera)
                throw new CameraImageException("Printer ID: " + UniqueId + "- Camera is not functioning");
        }

        private int CheckCameraImageCount()
        {
            return _psi.NumCameras;
        }
            

        public Task<string> GetCameraImage(CancellationToken cancellationToken)
        {
            // Refreshes stale status synchronously on the caller's thread, so the camera checks
            // below see current values before any task starts.
            if (IsStale())
            {
                UpdateCache(true);
            }

            CheckCameraImageState();
            // Captured before the task starts, so the background work uses the identifier from the
            // time of the call.
            var printerIdentifier = UniqueId;

            return Task.Run(() =>
            {
                var filePath = PrinterDriverFDM.SetCameraImageFilePath(printerIdentifier, "CG");
                _printerDriverFdm.GetCameraImage(this, filePath);
                return filePath;
            }, cancellationToken);

        }

        public Task<string[]> GetCameraImages(CancellationToken cancellationToken)
        {
            if (IsStale())
            {
                UpdateCache(true);
            }

            CheckCameraImageState();
            var printerIdentifier = UniqueId;
            int cameraCount = CheckCameraImageCount();

            return Task.Run(() =>
            {
                // The array is sized to the reported camera count, but paths are filled and the
                // driver called only for 1 or 2 cameras. For 0 the result is an empty array; for 3
                // it is three null entries with no download.
                var filePaths = new string[cameraCount];
                if (cameraCount == 1)
                {
                    var filePath = PrinterDriverFDM.SetCameraImageFilePath(printerIdentifier, "camera0");
                    filePaths[0] = filePath;
                    _printerDriverFdm.GetCameraImages(this, filePaths);
                }
                if (cameraCount == 2)
                {
                    var filePath = PrinterDriverFDM.SetCameraImageFilePath(printerIdentifier, "camera0");
                    var filePath2 = PrinterDriverFDM.SetCameraImageFilePath(printerIdentifier, "camera1");
                    filePaths[0] = filePath;
                    filePaths[1] = filePath2; 
                    _printerDriverFdm.GetCameraImages(this, filePaths);
                }
                return filePaths;
            }, cancellationToken);

        }

        public Task<string> GetJobHistoryFile(string jobDetailedHistoryId, CancellationToken cancellationToken)
        {
            // Calls the driver directly with no retry or reachability handling, and returns
            // whatever path the driver gives back.
            return Task.Run(() => _printerDriverFdm.GetJobHistoryFile(IpAddress, jobDetailedHistoryId),
                cancellationToken);
        }

        public Task<PrintJob> SubmitPrintJob(string filePath, string owner, string jobName,
            System.Collections.Generic.Dictionary<string, string> options, CancellationToken cancellationToken)
        {
            // Keeps the name plus separator and random id within 63 characters. For example, with
            // a 9-character suffix, a 70-character name is cut to 54, giving a total of 63.
            // Shorter names are kept whole.
            var generatedId = GenerateRandomString(JobConverter.JOB_ID_LENGTH);
            var formattedUniqueId = JobConverter.JOB_ID_SEPARATOR + generatedId;
            var jobNameWithId = jobName.Substring(0, Math.Min(jobName.Length, 63 - formattedUniqueId.Length));

            // filename should not exceed 63 characters
            jobNameWithId = jobNameWithId + formattedUniqueId;

            // Only these models get a gzip copy, and files already ending in .gz are sent as is.
            // ChangeExtension turns "part.makerbot" into "part.cmb.gz".
            HashSet<string> gzSupportedPrinters = new HashSet<string>() { "dorado1", "dorado2", "dorado3", "dorado7", "dorado8" };
            // A no-op by default, so the finally block below can call it whether or not
            // compression ran.
            Action CleanUp = () => { };
            if (ModelType != null)
                if (gzSupportedPrinters.Contains(ModelType.Value.ToPrinterTypeString()) && System.IO.Path.GetExtension(filePath) != ".gz")
                {
                    var zippedPath = System.IO.Path.ChangeExtension(filePath, "cmb.gz");
                    using (var originalFileStream = _filesystem.OpenFileStream(filePath, System.IO.FileMode.Open))
                    {
                        using (var compressedFileStream = _filesystem.OpenFileStream(zippedPath, System.IO.FileMode.Create))
                        {
                            // leaveOpen is false, so disposing the GZipStream also closes the
                            // output file. The using blocks end before the send, which ensures the
                            // gzip footer is written before upload.
                            using (var compressionStream = new System.IO.Compression.GZipStream(compressedFileStream, System.IO.Compression.CompressionMode.Compress, false))
                            {
                                originalFileStream.CopyTo(compressionStream);
                                filePath = zippedPath;
                                // Assigned only after the copy succeeds. The Exists check is
                                // needed because this can run twice: once after a successful send
                                // and again in the finally block.
                                CleanUp = () =>
                                {
                                    if (_filesystem.Exists(zippedPath))
                                        _filesystem.Delete(zippedPath);
                                };
                            }
                        }
                    }
                }

            return Task.Run(() =>
            {
                try
                {
                ExecuteOperation(() =>
                    {
                        _printerDriverFdm.SendCMB(this, filePath, owner, jobNameWithId);
                        // Deletes the compressed file right after a successful send. After a
                        // failure the file is kept for retries and removed once all attempts end.
                        CleanUp();
                    },
                    ex =>
                    {
                        Logger.Error(ex, "request to print failed");
                        if (ex is ArgumentException)
                            throw new PrintFileNotFoundException(ex.Message, ex);

                    });
                }
                finally
                {
                    // Removes the compressed file whether the send succeeded or every attempt
                    // failed.
                    CleanUp();
                }
                // Reached only after a successful send, refreshing status so the new job shows up.
                UpdateCache(true);

                // Filename is the path actually sent, which is the compressed path when
                // compression ran.
                return new PrintJob
                {
                    Filename = filePath,
                    SubmitTime = DateTimeUtil.CurrentUtcUnixTimestamp(),
                    Owner = owner,
                    GeneratedUniqueId = generatedId
                };
            }, cancellationToken);
        }

        /// <summary>
        /// Picks each character uniformly from 62 letters and digits using the shared static
        /// _random. A length of 0 gives an empty string.
        /// </summary>
        public static string GenerateRandomString(int length)
        {
            string availableChars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            var chars = new char[length];
            for (int i = 0; i < length; i++)
            {
                chars[i] = availableChars[_random.Next(availableChars.Length)];
            }
            return new string(chars);
        }

    }
}
