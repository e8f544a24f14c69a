/*
 * Turns job logs from printers whose vendor is "brisavia" into queued metric archives and uploads
 * them. For each such printer it downloads the job log and status file, parses them through
 * MSTraceClient, zips the parsed files with a metadata.json into a new queue file, and deletes the
 * downloads. SubmitMetrics then uploads every non-empty queued fdm file and deletes the whole
 * queue directory only when no upload failed, so files left after a failure are retried on a later
 * run. Process is the entry point and tracks any exception that escapes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using log4net;
using log4net.Config;
using GathererRefactor.Models;
using GathererRefactor.ReportingApi;
using Gatherer.Facade;
using GathererRefactor.Configuration;
using GathererRefactor.ReportingApi.CustomExceptions;
using GathererRefactor.ReportingApi.Models;
using Gatherer.Util;

namespace Gatherer
{
    public class ModelServiceDLLProcessor
    {
        private ILog log;
        private IPrinterServiceConnection connection;
        private MSTraceClient msTrace;
        private IReportingApiService reportingApiService;
        private IMetricsQueue queue;
        private IErrorTracker errorTracker;
        private IZipFactory zipFactory;
        private IConfig config;
        /// <summary>
        /// Serves as the queue subdirectory name and as the PrinterType value sent with each
        /// upload.
        /// </summary>
        private readonly string PRINTER_TYPE_FDM = "fdm";

        public ModelServiceDLLProcessor(IConfig config, IPrinterServiceConnection connection, IReportingApiService reportingApiService, MSTraceClient msTrace, IErrorTracker errorTracker, IMetricsQueue queue, IZipFactory zipFactory)
        {
            log = LogManager.GetLogger(typeof(ModelServiceDLLProcessor));
            this.connection = connection;
            this.msTrace = msTrace;
            this.reportingApiService = reportingApiService;
            this.queue = queue;
            this.errorTracker = errorTracker;
            this.zipFactory = zipFactory;
            this.config = config;
        }

        public void Process(List<GathererPrinter> printers)
        {
            try
            {
                log.Info("Starting processing printer logs with ModelServiceDLL");
                // ProcessFdmFiles catches its own exceptions, so one failing printer does not stop
                // the rest. SubmitMetrics runs even for an empty list, uploading files queued on
                // earlier runs.
                printers.ForEach(ProcessPrinter);
                SubmitMetrics(PRINTER_TYPE_FDM);
                log.Info("Done processing printer logs with ModelServiceDLL");
            }
            catch (Exception e)
            {
                log.Error("Failed to process printers with ModelServiceDLL", e);
                errorTracker.Track(e);
            }
        }

        private void ProcessPrinter(GathererPrinter printer)
        {
            if (IsFdm(printer))
            {
                ProcessFdmFiles(printer);
                return;
            }

            // Printers from other vendors are only logged; nothing is queued for them.
            log.Warn($"Unknown printer type {printer.Id}");
        }

        private static bool IsFdm(GathererPrinter printer)
        {
            return printer.Vendor.ToLower().Equals("brisavia");
        }

        private void ProcessFdmFiles(GathererPrinter printer)
        {
            try
            {
                log.Info("Fetching log file for: " + printer.Name);
                string logFilePath = connection.GetJobLog(printer.Id);

                // Both the log and the status file are needed for parsing; if either path is
                // empty, the printer is skipped.
                if (string.IsNullOrEmpty(logFilePath))
                {
                    log.Warn("Log path is empty for " + printer.Name);
                    return;
                }

                log.Info("Fetching status file for: " + printer.Name);
                var statusFilePath = connection.GetPrinterStatusFile(printer.Id);

                if (string.IsNullOrEmpty(statusFilePath))
                {
                    log.Warn("Status path is empty for " + printer.Name);
                    return;
                }

                var parsedLogFilePaths = msTrace.ParsePrinterLog(printer, logFilePath, statusFilePath);

                // When parsing yields no files, no queue file is created, but the downloaded log
                // and status files are still deleted below.
                if (parsedLogFilePaths.Length > 0)
                {
                    EnqueueLog(PRINTER_TYPE_FDM, parsedLogFilePaths);
                    // Parsed files are cleaned up only after the zip holding them has been closed
                    // by EnqueueLog.
                    msTrace.CleanupLogs(parsedLogFilePaths);
                }

                File.Delete(statusFilePath);
                File.Delete(logFilePath);

                log.Info("Finished processing log file");
            }
            catch (Exception e)
            {
                log.Error($"Exception while processing logs for printer {printer.Id}", e);
                errorTracker.Track(e);
            }
        }

        private void SubmitMetrics(string printerType)
        {
            var pendingMetricFiles = queue.GetEnqueuedFiles(printerType);
            var uploadFailed = false;
                
            foreach (var metricFilePath in pendingMetricFiles)
            {
                try
                {
                    var size = queue.GetEnqueuedFileSize(metricFilePath);

                    // Empty files are skipped, not uploaded. They stay on disk until ClearQueue
                    // removes the directory.
                    if (size <= 0)
                    {
                        continue;
                    }

                    if (!string.IsNullOrEmpty(config.DebugDestinationFilesPath))
                    {
                        // A debug copy is saved under the file name plus "-dat", for example
                        // "12345-dat", before the upload.
                        reportingApiService.SaveUploadedFileLocally(metricFilePath, Path.GetFileName(metricFilePath) + "-dat");
                    }

                    reportingApiService.UploadMetricsFile(new UploadMetricsFileRequest
                    {
                        PrinterType = printerType,
                        FilePath = metricFilePath,
                    }).Wait();
                    // Deleted only after the upload task completes, so a failed upload leaves the
                    // file queued.
                    File.Delete(metricFilePath);
                }
                catch (AggregateException ae)
                {
                    // Inner exceptions that are not ReportingApiException are rethrown by Handle.
                    // They leave the loop and SubmitMetrics and land in Process's catch, as do
                    // other exception types raised in this try.
                    ae.Handle(e =>
                    {
                        if (!(e is ReportingApiException))
                        {
                            return false;
                        }

                        log.Error("Failed to upload printer metrics", e);
                        errorTracker.Track(e);
                        uploadFailed = true;
                        return true;
                    });
                }
                catch (ReportingApiException ex)
                {
                    log.Error("Failed to upload printer metrics", ex);
                    errorTracker.Track(ex);
                    uploadFailed = true;
                }
            }

            // One failed upload keeps every remaining file for the next run. Otherwise the whole
            // printer-type directory is deleted, including skipped empty files.
            if (!uploadFailed)
            {
                queue.ClearQueue(printerType);
            }
        }
        
        /// <summary>
        /// Adds the metric file to the otlog queue to be processed later.
        /// </summary>
        private void EnqueueLog(String printerType, String[] files)
        {
            // The queue supplies a millisecond-timestamp path that is strictly greater than the
            // last one it issued, so the new zip does not overwrite an earlier queue file.
            var path = queue.GenerateQueueFilename(printerType);

            using (var zip = zipFactory.Open(path))
            {
                foreach (var file in files) 
                {
                    zip.AddFileToZip(file);
                }

                // Written as {"MetaData":{"Version":...}} so each archive records which parser
                // version produced its contents.
                zip.CreateFileToZip("metadata.json", Json.serializeObject(new { MetaData = new
                {
                    Version = this.msTrace.GetParserVersion()
                } }));
            }
        }
    }
}
