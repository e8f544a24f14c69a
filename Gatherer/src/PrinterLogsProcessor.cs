/*
 * Collects sanitized printer logs from the printer service and uploads them to the reporting API
 * as one zip archive per printer. Process first checks the privacy settings and fetches upload
 * watermarks for all printers; an empty result stops the run. PrinterProcessor.ProcessPrinters
 * then calls ProcessPrinter one printer at a time for each printer that has a watermark. Each call
 * requests the logs after that watermark, zips them with a metadata.json entry, uploads the
 * archive and deletes the local files. Failures are logged or tracked per printer; when the
 * runtime type is exactly OnDemandBi2PrinterLogsProcessor, they are rethrown as
 * OnDemandLogsProcessException.
 */
using GathererRefactor.Configuration;
using GathererRefactor.ReportingApi;
using log4net;
using PrinterServiceModels;
using System;
using System.Collections.Generic;
using System.IO;
using GathererRefactor.Models;
using GathererRefactor.ReportingApi.CustomExceptions;
using GathererRefactor.ReportingApi.Models;
using System.IO.Abstractions;
using Gatherer.CustomExceptions;
using Gatherer.Facade;
using Gatherer.Model;

namespace Gatherer
{
    public class PrinterLogsProcessor : PrinterProcessor
    {
        protected IFileSystem fileSystem;
        /// <summary>
        /// When true, Process runs even with log processing or personalized analytics switched off
        /// in config. This class never sets it, so a subclass has to.
        /// </summary>
        protected bool bypassPrivacyConfiguration = false;

        public PrinterLogsProcessor(IConfig config, IPrinterServiceConnection psConnection, IReportingApiService reportingApiService,
            IErrorTracker errorTracker, IAssemblyUtil assemblyUtil, IZipFactory zipFactory, IFileSystem fileSystem = null)
            : base(config, psConnection, reportingApiService, errorTracker, assemblyUtil, zipFactory)
        {
            log = LogManager.GetLogger(typeof(PrinterLogsProcessor));
            // A null argument means the real disk.
            this.fileSystem = fileSystem ?? new FileSystem();
        }

        /// <summary>
        /// Uses RequestType.Unknown, so ProcessPrinters always picks the ProcessPrinter overload
        /// that takes only a watermark.
        /// </summary>
        public void Process(List<GathererPrinter> printers)
        {
            var printerWatermarks = ProcessWatermarks(printers);
            if (printerWatermarks.Count == 0)
            {
                return;
            }

            // The last argument caps parallelism at one, so printers are processed in sequence
            // whatever config.ConcurrencyLevel is.
            ProcessPrinters(printers, printerWatermarks, RequestType.Unknown, 1);
        }

        /// <summary>
        /// Same flow, but passes the request type on; only RequestType.Full for a pbf printer
        /// reaches the overload that sends the type to the printer service.
        /// </summary>
        public void Process(List<GathererPrinter> printers, RequestType requestType)
        {
            var printerWatermarks = ProcessWatermarks(printers);
            if (printerWatermarks.Count == 0)
            {
                return;
            }

            ProcessPrinters(printers, printerWatermarks, requestType, 1);
        }

        /// <summary>
        /// Returns an empty dictionary, which makes Process stop, in three cases. Either privacy
        /// setting is off without the bypass, fetching fails with a ReportingApiException, or the
        /// server returns no watermarks. ProcessPrinters looks up keys as (lower-cased vendor, id
        /// or serial).
        /// </summary>
        private Dictionary<Tuple<string, string>, string> ProcessWatermarks(List<GathererPrinter> printers)
        {
            if (!config.IsLogProcessingEnabled && !bypassPrivacyConfiguration)
            {
                log.Info("Not processing printer logs, disabled in config");
                return new Dictionary<Tuple<string, string>, string>();
            }

            if (!config.IsPersonalizedAnalyticsEnabled && !bypassPrivacyConfiguration)
            {
                log.Info("Not processing printer logs, analytics disabled by user preferences");
                return new Dictionary<Tuple<string, string>, string>();
            }

            log.Info("Starting to process printer logs");

            // Kept in the shared field so that both the watermark request and each upload carry
            // the current printer service version; it has to be set before either call.
            printerServiceVersion = psConnection.GetPrinterServiceVersion();

            Dictionary<Tuple<string, string>, string> printerWatermarks;
            try
            {
                printerWatermarks = GetPrinterLogWatermarks(printers);
            }
            catch (AggregateException ex)
            {
                // task.Wait wraps failures in AggregateException. Each inner ReportingApiException
                // is logged and tracked. If any other exception is inside, Handle throws a new
                // AggregateException with those exceptions, and it leaves this method.
                ex.Handle(e =>
                {
                    if (e is ReportingApiException)
                    {
                        log.Error("Could not fetch printer log watermarks", e);
                        errorTracker.Track(e);
                        // This is an exact type check, so a class derived from
                        // OnDemandBi2PrinterLogsProcessor does not throw here.
                        if (GetType() == typeof(OnDemandBi2PrinterLogsProcessor))
                        {
                            throw new OnDemandLogsProcessException("Could not fetch printer log watermarks");
                        }

                        return true;
                    }

                    return false;
                });

                // Reached only when every inner exception was a ReportingApiException.
                return new Dictionary<Tuple<string, string>, string>();

            }
            catch (ReportingApiException ex)
            {
                // Covers a ReportingApiException that arrives without an AggregateException
                // wrapper, with the same logging, tracking and on-demand rethrow.
                log.Error("Could not fetch printer log watermarks", ex);
                errorTracker.Track(ex);
                if (GetType() == typeof(OnDemandBi2PrinterLogsProcessor))
                {
                    throw new OnDemandLogsProcessException("Could not fetch printer log watermarks");
                }
                
                return new Dictionary<Tuple<string, string>, string>();
            }

            // An empty result means there is nothing to do, except for the on-demand processor,
            // which reports it as an error.
            if (printerWatermarks.Count == 0)
            {
                log.Info("No watermarks returned from server");
                if (GetType() == typeof(OnDemandBi2PrinterLogsProcessor))
                {
                    throw new OnDemandLogsProcessException("No watermarks returned from server, not processing logs.");
                }

                return new Dictionary<Tuple<string, string>, string>();
            }

            return printerWatermarks;
        }

        /// <summary>
        /// Any exception from the printer service is only tracked, not logged or rethrown. The
        /// other printers still run, and this failure never reaches the on-demand rethrow in
        /// ProcessAndUpload.
        /// </summary>
        protected override void ProcessPrinter(GathererPrinter printer, string watermark)
        {
            GathererSanitizedLogsResponse logs;
            try
            {
                logs = psConnection.GetSanitizedLogs(printer.Id, watermark);
            }
            catch (Exception e)
            {
                errorTracker.Track(e);
                return;
            }

            ProcessAndUpload(logs, printer, watermark);
        }

        /// <summary>
        /// Chosen by ProcessPrinters for full requests to pbf printers; it sends the request type
        /// to the printer service and otherwise behaves like the other overload.
        /// </summary>
        protected override void ProcessPrinter(GathererPrinter printer, string watermark, RequestType requestType)
        {
            GathererSanitizedLogsResponse logs;
            try
            {
                logs = psConnection.GetSanitizedLogs(printer.Id, watermark, requestType);
            }
            catch (Exception e)
            {
                errorTracker.Track(e);
                return;
            }

            ProcessAndUpload(logs, printer, watermark);
        }

        /// <summary>
        /// A ReportingApiException, bare or inside an AggregateException, is logged and tracked. An
        /// AggregateException holding any other exception is rethrown by Handle and leaves the
        /// method. Any other exception is only tracked. For an OnDemandBi2PrinterLogsProcessor,
        /// each handled failure is rethrown as OnDemandLogsProcessException with the original
        /// message. The completion line is logged in every case.
        /// </summary>
        private void ProcessAndUpload(GathererSanitizedLogsResponse logs, GathererPrinter printer, string watermark)
        {
            log.Info($"Processing printer logs {printer.Id}, watermark: {watermark} ");

            try
            {
                //Check for empty list
                if (logs.Logs == null || logs.Logs.Count == 0)
                {
                    // Returns before any temp file exists, so the inner cleanup never runs; the
                    // outer finally still logs completion.
                    log.InfoFormat("Printer {0} has no new log data ", printer.Id);
                    return;
                }

                // Stays null for non-PolyJet printers, and when the history metadata lacks the
                // key; the upload request carries it either way.
                string embeddedHaspSerial = null;

                //we need to add this metadata if the printer is a polyjet printer
                if (printer.Vendor.ToUpper() == "POLYJET")
                {
                    // Fetches history with the same watermark only to read embeddedHaspSerial; the
                    // vendor check above ignores letter case because of ToUpper.
                    var printerHistory = psConnection.GetPrinterHistory(printer.Id, watermark, 1);
                    printerHistory.PrinterHistoryMetadata.TryGetValue("embeddedHaspSerial", out embeddedHaspSerial);
                }

                // GetTempFileName creates an empty file, and a separate path is derived from it by
                // adding ".zip"; both paths are deleted below.
                string tempFilePath = Path.GetTempFileName();
                // For example, a temp file tmp1A2.tmp gives the archive path tmp1A2.tmp.zip in the
                // same folder.
                string logArchivePath = tempFilePath + ".zip";
                try
                {
                    CreatePrinterLogsArchive(logArchivePath, logs);
                    UploadLogFilePackage(printer, logArchivePath, logs, embeddedHaspSerial);
                }
                finally
                {
                    // The source log files are removed whether or not the upload succeeded. If a
                    // delete here throws, the remaining cleanup is skipped and that exception
                    // replaces any earlier one.
                    logs.Logs.ForEach(file => fileSystem.File.Delete(file.FileName));

                    if (fileSystem.File.Exists(logArchivePath))
                    {
                        fileSystem.File.Delete(logArchivePath);
                    }

                    if (fileSystem.File.Exists(tempFilePath))
                    {
                        fileSystem.File.Delete(tempFilePath);
                    }
                }
            }
            catch (AggregateException ex)
            {
                ex.Handle(e =>
                {
                    if (e is ReportingApiException)
                    {
                        log.Error("Could not upload printer logs", e);
                        errorTracker.Track(e);
                        if (GetType() == typeof(OnDemandBi2PrinterLogsProcessor))
                        {
                            throw new OnDemandLogsProcessException(e.Message);
                        }
                        return true;
                    }

                    return false;
                });
            }
            catch (ReportingApiException ex)
            {
                log.Error("Could not upload printer logs", ex);
                errorTracker.Track(ex);
                if (GetType() == typeof(OnDemandBi2PrinterLogsProcessor))
                {
                    throw new OnDemandLogsProcessException(ex.Message);
                }
            }
            catch (Exception ex)
            {
                errorTracker.Track(ex);
                if (GetType() == typeof(OnDemandBi2PrinterLogsProcessor))
                {
                    throw new OnDemandLogsProcessException(ex.Message);
                }
            }
            finally
            {
                log.Info($"Done processing printer {printer.Id}");
            }
        }

        /// <summary>
        /// Blocks until the upload finishes, and a failure comes out of Wait as AggregateException.
        /// The watermark sent is the one from the logs response, not the one used to request the
        /// logs.
        /// </summary>
        protected override void UploadLogFilePackage(GathererPrinter printer,
            string logArchivePath,
            GathererSanitizedLogsResponse logs,
            string embeddedHaspSerial)
        {
            var task = reportingApiService.UploadLogFilePackage(new UploadLogFilePackageRequest
            {
                FilePath = logArchivePath,
                PrinterVendor = printer.Vendor,
                PrinterModel = printer.Model,
                PrinterVersion = printer.PrinterVersion,
                PrinterSerial = printer.SerialNumber,
                PrinterServiceVersion = printerServiceVersion,
                DataServiceVersion = dataServiceVersion,
                Watermark = logs.Watermark,
                UniqueId = printer.Id,
                PrinterIpAddress = printer.IpAddress,
                EmbeddedHaspSerial = embeddedHaspSerial
            });

            task.Wait();
        }

        /// <summary>
        /// Sends all printers in one request for config.AccountId and blocks for the result;
        /// failures come out of Wait as AggregateException.
        /// </summary>
        protected override Dictionary<Tuple<string, string>, string> GetPrinterLogWatermarks(List<GathererPrinter> printers)
        {
            var task = reportingApiService.GetPrinterLogWatermarks(new GetPrinterWatermarksRequest
            {
                Printers = printers,
                DataServiceVersion = dataServiceVersion,
                PrinterServiceVersion = printerServiceVersion
            }, config.AccountId);

            task.Wait();

            return task.Result;
        }

        /// <summary>
        /// Adds each log file to the zip, then a metadata.json entry that describes each file in
        /// the same order. Json.serializeObject leaves out null values, so a log without RangeStart
        /// has no startTime field.
        /// </summary>
        protected void CreatePrinterLogsArchive(string fileName, GathererSanitizedLogsResponse logs)
        {
            using (var zip = zipFactory.Open(fileName))
            {
                var metadata = new List<object>();

                logs.Logs.ForEach(file =>
                    {
                        zip.AddFileToZip(file.FileName);
                        metadata.Add(new
                        {
                            entryName = Path.GetFileName(file.FileName),
                            endTime = file.RangeEnd,
                            startTime = file.RangeStart,
                            createdAt = file.CollectedAt,
                            type = file.Type,
                        });
                        
                    });

                zip.CreateFileToZip("metadata.json", Util.Json.serializeObject(metadata));
            }
        }
    }
}
